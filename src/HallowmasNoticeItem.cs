/*
 * One reward icon in the notice panel. Each Init overload passes its config's iconPath to
 * LoadIcon, which loads the texture asynchronously and wraps the whole texture in a sprite with a
 * centered pivot.
 */
using UnityEngine;
using UnityEngine.UI;

public class HallowmasNoticeItem : MonoBehaviour
{

    public Image headIcon;
    void Start()
    {

    }

    public void Init(PlayerHeadIconConfig conf)
    {
        LoadIcon(conf.iconPath);
    }

    public void Init(PlayerSkinInfoConfig conf)
    {
        LoadIcon(conf.iconPath);
    }

    public void Init(PlayerTrailInfoConfig conf)
    {
        LoadIcon(conf.iconPath);
    }
    private void LoadIcon(string path)
    {
        ResourcesManager.Instance.LoadResourcesDataAsync(path, (data) =>
        {
            // If nothing loaded, no sprite is set and the previous image stays.
            if (data.MemoryData != null)
            {
                Texture2D t = data.MemoryData as Texture2D;
                headIcon.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            }


        });
    }
}
