/*
 * Shows a floating text label for a world-space point. On start it moves itself under the scene's
 * canvas at that point's screen position and schedules its own destruction after popupTime. Each
 * frame it drifts upward toward a spot distance pixels above the point while fading out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class Popup : MonoBehaviour
    {
        public float popupTime = 0.6f;
        public Vector3 collisionPoint;
        public float distance = 1f;
        public float speedUp = 1f;
        private RectTransform r_tform;
        private float transparency;

        internal string popupString;
        private float time;
        private float xPos;
        private float yPos;
        private Text text;
        private Vector3 startScreenPoint;
        private Vector3 endScreenPoint;
        private Camera cam;
        private Canvas canvas;

        private void Start()
        {
            text = GetComponent<Text>();
            canvas = FindObjectOfType<Canvas>();
            cam = GameObject.Find("Camera").GetComponent<Camera>();
            transform.SetParent(canvas.transform);
            GetComponent<Text>().text = popupString;
            r_tform = (RectTransform)transform;
            startScreenPoint = cam.WorldToScreenPoint(collisionPoint);
            r_tform.position = startScreenPoint;
            Destroy(gameObject, popupTime);
        }

        private void Update()
        {
            time += Time.deltaTime;
            startScreenPoint = cam.WorldToScreenPoint(collisionPoint);
            endScreenPoint = startScreenPoint + (new Vector3(0, distance, 0));

            xPos = startScreenPoint.x;
            // Each frame covers deltaTime*speedUp of the remaining gap, e.g. at 0.02 s with
            // speedUp 1 it moves 2% of the way.
            yPos = Mathf.Lerp(r_tform.position.y, endScreenPoint.y, Time.deltaTime*speedUp);

            // If the point goes off screen, the label keeps its last position.
            if (xPos <= Screen.width && yPos <= Screen.height && xPos >= 0 && yPos >= 0)
            {
                r_tform.position = new Vector3(xPos, yPos, 0);
            }

            // Alpha falls linearly from 1.05; with popupTime 0.6, after 0.3 s it is 0.55.
            transparency = 1.05f - (time / popupTime);
            text.color = new Color(text.color.r, text.color.g, text.color.b, transparency);
        }
    }
}
