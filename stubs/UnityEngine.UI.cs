// Stand-in for Unity's UI: the slider and text that the game's scripts read and set. Nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float current;
        /// <summary>
        /// Lowering maxValue does not reclamp value here, unlike Unity.
        /// </summary>
        public float maxValue = 1;

        public float value
        {
            get => current;
            set => current = Math.Clamp(value, 0, maxValue);
        }

        public float normalizedValue
        {
            get => value / maxValue;
            set => this.value = value * maxValue;
        }
    }

    public class Text : Component
    {
        public string text = "";
    }
}
