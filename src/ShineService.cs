/*
 * Slides the attached UI element right at speed units per second, and resets it to zero once its x
 * passes the width of its great-grandparent's rect.
 */
using UnityEngine;

public class ShineService : MonoBehaviour
{
    RectTransform rectTr;
    RectTransform parentTr;
    // Use this for initialization
    void Start()
    {
        rectTr = GetComponent<RectTransform>();
        parentTr = transform.parent.parent.parent.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    public float speed = 30;
    void Update()
    {
        Vector3 pos = rectTr.anchoredPosition3D;
        pos += new Vector3(speed * Time.deltaTime, 0, 0);
        rectTr.anchoredPosition3D = pos;
        // For example, a speed of 30 and a width of 300 repeat the slide every 10 seconds.
        if (rectTr.anchoredPosition3D.x > parentTr.rect.width) {
            rectTr.anchoredPosition3D = Vector3.zero;
        }
    }
}
