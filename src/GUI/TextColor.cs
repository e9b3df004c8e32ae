/*
 * Sets its Text to white on the classic background style (0) and to black on any other style.
 */
using UnityEngine;
using Game;
using UnityEngine.UI;

namespace GUI
{
    public class TextColor : MonoBehaviour
    {
        private Text textField;

        void Start()
        {
            textField = GetComponent<Text>();
            textField.color = GameData.Instance.backgroundStyle == 0 ? Color.white : Color.black;
        }
    }
}
