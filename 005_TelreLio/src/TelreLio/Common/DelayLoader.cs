/*
 * Runs delayProcess once on the UI thread, DelayTime milliseconds (200 by default) after the last
 * call to run. Each run discards any pending WinForms timer and starts a new one, so rapid calls
 * collapse into a single invocation. Stop and Start only gate run; a timer already started still
 * fires. Exceptions thrown by the callback are logged. A separate threading timer is also created,
 * and it disposes itself after five seconds.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace TelreLio.Common
{
    public class DelayLoader
    {
        public delegate void LoadProgress();
        public LoadProgress delayProcess = null;
        public DelayLoader() { }


        private int timeSpan = 200;//默认为200ms
        private System.Windows.Forms.Timer t = null;
        private System.Threading.Timer timer = null;
        public int DelayTime
        {
            // Read when run creates the next timer; changing it does not affect a timer that is
            // already pending.
            set { timeSpan = value; }
            get { return timeSpan; }
        }
        private bool _enabled = true;
        public void run()
        {
            if (delayProcess != null && _enabled)
            {
                // Cancels the pending tick so only the latest run call leads to an invocation.
                clear();
                // Due in 5000 ms with period 0, so it fires once, and its callback disposes it.
                timer = new System.Threading.Timer(new TimerCallback(timerCall), this, 5000, 0);
                t = new System.Windows.Forms.Timer();
                t.Interval = timeSpan;
                t.Enabled = true;

                t.Tick += new EventHandler(t_Tick);

            }
        }

        void timerCall(object obj)
        {
            timer.Dispose();
        }

        /// <summary>
        /// 停止延时加载
        /// </summary>
        public void Stop()
        {
            _enabled = false;
        }

        /// <summary>
        /// 开启延时加载
        /// </summary>
        public void Start()
        {
            _enabled = true;
        }

        public void clear()
        {
            if (t != null)
            {
                t.Enabled = false;
                t.Tick -= new EventHandler(t_Tick);
                t.Dispose();
            }
        }

        /// <summary>
        /// In the finally block, the timer is unhooked, disposed and nulled even if the delegate
        /// throws, which makes each run fire at most once.
        /// </summary>
        void t_Tick(object sender, EventArgs e)
        {
            try
            {
                if (delayProcess != null)
                {
                    if (t != null)
                    {
                        delayProcess();
                    }

                }
            }
            catch (Exception exception)
            {
                Logs.WriteLog(exception);
            }
            finally
            {
                if (t != null)
                {
                    t.Tick -= new EventHandler(t_Tick);
                    t.Enabled = false;
                    t.Dispose();
                    t = null;
                }
            }
        }
    }
}
