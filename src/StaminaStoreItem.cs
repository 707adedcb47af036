/*
 * One entry in the stamina store. It shows a config's icon, stamina amount and diamond cost,
 * toggles its selection mark, and reports clicks to the owning StaminaStoreWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaminaStoreItem : MonoBehaviour
{
    public Image stamina_Image;
    public Image choose_Image;
    public Text stamina_Num_Text;

    public Text diamondNum_text;
    public StaminaStoreConfig conf;

    private StaminaStoreWindow win;
    /// <summary>
    /// Must be called before Button_click, because the click forwards to the window set here.
    /// </summary>
    public void Initialize(StaminaStoreConfig conf, StaminaStoreWindow win)
    {
        this.conf = conf;
        this.win = win;

        ResourcesManager.Instance.LoadResourcesDataAsync(conf.iconPath, (ResourceAssetData data) =>
        {
            if (data.MemoryData != null)
            {
                Texture2D mTexture = data.MemoryData as Texture2D;
                stamina_Image.sprite = Sprite.Create(mTexture, new Rect(0, 0, mTexture.width, mTexture.height), new Vector2(0.5f, 0.5f));
            }
        });

        // Resets the selection mark, since the window reuses items across openings.
        choose_Image.gameObject.SetActive(false);

        // Displays, for example, "+5" for the amount gained and "x20" for the diamond cost.
        stamina_Num_Text.text = "+" + conf.goodsNumber;
        diamondNum_text.text = "x" + conf.costNum;
    }
    public void Choose(bool choose)
    {
        choose_Image.gameObject.SetActive(choose);
    }

    public void Button_click()
    {
        AudioManager.Instance.PlaySFX("button");
        win.ChooseItem(this);
    }

}
