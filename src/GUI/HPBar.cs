/*
 * Turns a whole-number HP value into the fill of the Image on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    public class HPBar : MonoBehaviour
    {
        public int MaxHP;

        private int HPValue;
        private Image Indicator;

        public int hpvalue
        {
            get { return HPValue; }
            set
            {
                HPValue = value;
                // Fill is HP over MaxHP: 3 of 5 gives 0.6. Awake must run first.
                Indicator.fillAmount = (float)HPValue / MaxHP;
            }
        }

        void Awake()
        {
            Indicator = GetComponent<Image>();
        }
    }
}
