/*
 * Grows a bar's horizontal scale from 0 to 1 over a given number of seconds. Start resets the
 * elapsed time and shows an empty bar. Each Update then adds the frame time and sets the scale to
 * the clamped ratio, and it stops once the ratio reaches 1.
 */
using UnityEngine;

namespace CoreSystem
{
    /// <summary>
    /// 起動ロゴ中の待ち時間バー
    /// _bar の横幅(localScale.x)を 0 から 1 へ time 秒で伸ばす（ピボットが中央なら中央から左右へ）
    /// </summary>
    [AddComponentMenu("Core/CenterBar")]
    public class CenterBar : MonoBehaviour
    {
        [SerializeField]
        RectTransform _bar;

        float _time;
        float _elapsed;
        bool _run;

        /// <summary>
        /// time 秒で満ちるバーを開始
        /// </summary>
        public void Start(float time)
        {
            _time = time;
            _elapsed = 0f;
            _run = true;
            SetRate(0f);
        }

        private void Update()
        {
            if (!_run)
            {
                return;
            }
            _elapsed += Time.deltaTime;
            // With time 2 and 0.5 s elapsed the scale is 0.25; the clamp holds an overshooting
            // last frame at exactly 1.
            float rate = Mathf.Clamp01(_elapsed / _time);
            SetRate(rate);
            if (rate >= 1f)
            {
                _run = false;
            }
        }

        void SetRate(float rate)
        {
            // Only x is changed; y and z keep their values.
            Vector3 s = _bar.localScale;
            s.x = rate;
            _bar.localScale = s;
        }
    }
}
