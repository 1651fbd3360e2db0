/*
 * Debug overlay that prints this object's and a shop button's positions every GUI pass. Its "get"
 * button logs both rects' world corners and each right edge in canvas units, and its "go" button
 * tweens this object over 2 seconds toward a point down and left of the shop button.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class PositionTester : MonoBehaviour
{
    public GameObject shopButton;
    
    void Start()
    {
    
    }

    void OnGUI() {
     
        // OnGUI can run several times per frame, and each pass builds a new style with a 40-point
        // font.
        GUIStyle g = new GUIStyle();
        g.fontSize = 40;
        GUI.Label(new Rect(100, 200, 600, 200), "p :" + transform.position + "lp :" + transform.localPosition + "lp :" + Camera.main.ScreenToWorldPoint(transform.position), g);
        GUI.Label(new Rect(100, 500, 600, 600), "p :" + shopButton.GetComponent<RectTransform>().transform.position + "lp :" + shopButton.transform.localPosition + "slp :" + Camera.main.ScreenToWorldPoint(shopButton.transform.position), g);
        if (GUI.Button(new Rect(10, 200, 100, 50), "get")) {
            DisplayWorldCorners();
        }
        if (GUI.Button(new Rect(10, 400, 100, 50), "go")) {
            RectTransform shoprectrans = shopButton.GetComponent<RectTransform>();
            // The canvas scale converts the rect width, measured in canvas units, into world units
            // for the move target.
            Vector3 canvasscale = GetComponentInParent<Canvas>().transform.localScale;
            Debug.Log(shoprectrans.sizeDelta);
            float radiusOfShop = shoprectrans.rect.width / 2;
            // The target is offset by half the shop button's width on both axes, so the lower-left
            // shift equals its radius in world units.
            LeanTween.move(gameObject, (Vector2)shopButton.transform.position - new Vector2(radiusOfShop * canvasscale.x, radiusOfShop * canvasscale.y), 2f);
        }
    }

    void DisplayWorldCorners() {
        // GetWorldCorners fills four corners, going clockwise from the bottom-left.
        Vector3[] arr = new Vector3[4];
        Vector3[] arr2 = new Vector3[4];
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.GetWorldCorners(arr);
        for (int i = 0; i < 4; i++) {
            Debug.Log("World Corner " + i + " : " + arr[i]);
        }
        Vector3 canvasscale = GetComponentInParent<Canvas>().transform.localScale;
        // The world x is divided by the canvas scale to get canvas units, and the rect's right
        // edge is added; for example, x 5 at scale 0.01 with xMax 50 gives 550.
        float delta_x = transform.position.x / (canvasscale.x) + rectTransform.rect.xMax;
        rectTransform = shopButton.GetComponent<RectTransform>();
        rectTransform.GetWorldCorners(arr2);
        for (int i = 0; i < 4; i++) {
            Debug.Log("World Corner " + i + " : " + arr2[i]);
        }
        float shop_x = shopButton.transform.position.x / (canvasscale.x) + rectTransform.rect.xMax;
        Debug.Log("World Corner " + delta_x + " : " + shop_x);

    }
}
