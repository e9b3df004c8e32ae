/*
 * Holds a reload progress value that, when set, fills an Image to curTime/reloadTime, e.g. 1.5 of
 * 3.0 gives half fill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class ReloadingTimer : MonoBehaviour
    {
        public float reloadTime = 3.0f;
        public bool active;

        private float CurTime;
        private Image Indicator;

        public float curTime
        {
            get { return CurTime; }
            set
            {
                CurTime = value;
                // Indicator is only fetched in Awake, so the setter relies on Awake having run.
                Indicator.fillAmount = CurTime / reloadTime;
            }
        }

        // Use this for initialization
        void Awake()
        {
            Indicator = GetComponent<Image>();
        }
    }
}
