using UnityEngine;
using UnityEngine.UI;

namespace RGSK{
    [RequireComponent(typeof(Text))]
    public class FramerateCounter : MonoBehaviour {
        
        public float updateInterval = 0.5f;

        private Text fpsText;
        private float accum   = 0; // FPS accumulated over the interval
        private int   frames  = 0; // Frames drawn over the interval
        private float timeleft; // Left time for current interval
        private Color color;

        void Start()
        {
            fpsText = GetComponent<Text>();
            timeleft = updateInterval;
        }

        void Update()
        {
            timeleft -= Time.deltaTime;
            // Adds one instant rate per frame, scaled by timeScale. For example, 30 frames of
            // 0.0167 s at scale 1 average about 60 FPS. At timeScale 0 the reading is 0.
            accum += Time.timeScale/Time.deltaTime;
            ++frames;
            
            // Interval ended - update GUI text and start new interval
            if( timeleft <= 0.0 )
            {
                // display the whole-number average
                float fps = accum/frames;
                int fpsInt = (int)fps;
                fpsText.text = fpsInt + " FPS";

                // A value of exactly 30 or 20 matches none of these branches, so the previous
                // color stays.
                if (fps > 30)
                    color = Color.green;
                if (fps < 30 && fps > 20)
                    color = Color.yellow;
                if (fps < 20)
                     color = Color.red;
                    
                fpsText.color = color;
                // Resets rather than carrying the overshoot, so each interval runs at least
                // updateInterval.
                timeleft = updateInterval;
                accum = 0.0F;
                frames = 0;
            }
        }
    }
}
