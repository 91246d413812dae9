/*
 * Carries a button name with an event; it is set once in the constructor and read-only afterwards.
 */
using System;

namespace BelreTo.Controls
{
    public class TwListEventArgs : EventArgs
    {
        private string _btnName;

        public TwListEventArgs(string buttonName)
        {
            ButtonName = buttonName;
        }

        public string ButtonName
        {
            get { return _btnName; }
            private set { _btnName = value;}
        }
    }
}
