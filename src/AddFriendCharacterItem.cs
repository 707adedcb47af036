/*
 * Fills one friend row: shows the name and hands the head icon string and the image to
 * Utils.LoadSpriteByWWW.
 */
using UnityEngine;
using UnityEngine.UI;
using GALMETOR;

public class AddFriendCharacterItem : MonoBehaviour
{

    public Text name_text;
    public Image headIconImage;
    
    public void Initialize(string name, string headIcon)
    {
        name_text.text = name;
        Utils.LoadSpriteByWWW(headIcon, headIconImage);
    }
}
