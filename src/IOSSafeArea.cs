/*
 * Turns a safe-area rectangle in screen pixels into normalized anchors for a panel.
 * GetNativeSafeArea returns either the full screen or a fixed rectangle when SimulateIPhoneX is
 * set. ApplySafeArea divides the rectangle's corners by the screen size, writes them as the
 * panel's anchorMin and anchorMax, and records the rectangle in lastSafeArea.
 */
using UnityEngine;

public class IOSSafeArea : MonoBehaviour {
    public bool SimulateIPhoneX;
    public RectTransform canvas;
    public RectTransform panel;

    Rect lastSafeArea = new Rect(0, 0, 0, 0);

    Rect GetNativeSafeArea() {
        float positionX;
        float positionY;
        float width;
        float height;

        // The simulated values are fixed pixel numbers that do not depend on the current screen
        // size.
        if (SimulateIPhoneX) {
            positionX = 0;
            positionY = 102;
            width = 1125;
            height = 2202;
        } else {
            positionX = 0;
            positionY = 0;
            width = (float)Screen.width;
            height = (float)Screen.height;
        }

        return new Rect(positionX, positionY, width, height);
    }

    // Start is called before the first frame update
    void Start() {
    }

    private void ApplySafeArea(Rect area) {
        var anchorMin = area.position;
        var anchorMax = area.position + area.size;
        // Example on a 1200x2400 screen: rectangle (0,102,1125,2202) gives anchorMin (0, 0.0425)
        // and anchorMax (0.9375, 0.96).
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;
        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;

        lastSafeArea = area;
    }

    // Update is called once per frame
    void Update() {
    }
}
