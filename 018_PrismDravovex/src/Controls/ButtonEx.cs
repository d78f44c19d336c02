/*
 * Button that can postpone its click. A non-zero CommandDelayDuration makes the base click, which
 * raises Click and runs the command, go through TimerService instead of running at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Prism.Runtime.Base;

namespace Prism.Dravovex.Controls
{
    public class ButtonEx : Button
    {
        public static readonly DependencyProperty CommandDelayDurationProperty = DependencyProperty.Register("CommandDelayDuration", typeof(TimeSpan), typeof(ButtonEx), new PropertyMetadata(TimeSpan.FromMilliseconds(0)));

        public TimeSpan CommandDelayDuration
        {
            get { return (TimeSpan)GetValue(CommandDelayDurationProperty); }
            set { SetValue(CommandDelayDurationProperty, value); }
        }

        protected override void OnClick()
        {
            if (CommandDelayDuration.TotalMilliseconds == 0)
            {
                OnClickCore();
                return;
            }
            // Defers the base click by CommandDelayDuration, for example 300 ms. A zero duration
            // takes the immediate path above instead.
            TimerService.Run(CommandDelayDuration, (o) => { OnClickCore(); return false; }, this);
        }

        private void OnClickCore()
        {
            base.OnClick();
        }
    }
}
