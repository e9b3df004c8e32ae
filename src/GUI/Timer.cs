/*
 * Shows elapsed play time on a child Text, counting in physics steps while the level is active and
 * not completed. It tints both this text and its parent's text to match the background style.
 */
using UnityEngine;
using System;
using Game;
using UnityEngine.UI;

namespace GUI
{
    public class Timer : MonoBehaviour
    {
        private Text timeTextField;

        private float time;

        void Start()
        {
            timeTextField = GetComponentInChildren<Text>();
            timeTextField.text = "0.0";
            timeTextField.color = GameData.Instance.backgroundStyle == 0 ? Color.white : Color.black;
            transform.parent.GetComponent<Text>().color = timeTextField.color;
        }

        void FixedUpdate()
        {
            if (LevelManager.Instance.completed || !LevelManager.Instance.active)
                return;

            //Устанавливаем время и округляем до одного знака после запятой
            time += Time.fixedDeltaTime;
            // Formats the time to one decimal, e.g. 12.34 becomes "12.3".
            string result = String.Format("{0:f1}", time);
            timeTextField.text = result;
        }
    }
}
