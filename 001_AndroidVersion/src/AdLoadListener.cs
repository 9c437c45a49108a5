/*
 * Runs the callback given at construction whenever OnAdLoaded is called; a null callback does
 * nothing.
 */
using System;

namespace AndroidVersion
{
    public class AdLoadListener
    {
        public AdLoadListener(Action action)
        {
            this.action = action;
        }

        public void OnAdLoaded()
        {
            action?.Invoke();
        }

        private Action action;
    }
}
