/*
 * Drives a float between 0 and 1 over TotalTicks ticks, then stops itself. In SmoothUp state the
 * value rises from 0 and ReachedOne is raised at the end; in any other state it falls from 1 and
 * ReachedZero is raised. Each tick first computes the value from the current tick using the curve
 * chosen by Function, then moves the tick one step. Enabling seeds the start position from State,
 * and State, TotalTicks and Function are read at that moment and on each tick.
 */
using System;
using System.Reflection;

using Prism.Runtime.Common;

namespace Prism.Runtime.Common.Timers
{
	[Obfuscation(Exclude=true,ApplyToMembers=true)]
    public class ValueTimerWorker : UITimerWorker
    {
        private int _currTick;
        private int _totalTicks = 15;
        private float _value;
        private ValueTimerState _state;
        private ValueTimerFunctions _function;

        public ValueTimerWorker()
            : this(25)
        {
        }

		public ValueTimerWorker(int interval)
			: base(interval)
		{
		}

        private void CalcValue_Linear()
        {
            // With 15 total ticks, tick 3 gives 3 / 15 = 0.2.
            _value = (float)_currTick / (float)_totalTicks;
        }

        private void CalcValue_Sin270to360()
        {
            // The angle runs from 270 to 360 degrees, so 1 + sin rises from 0 to 1, slowly at
            // first and quickly at the end.
            float ang = 270 + 90 / (float)_totalTicks * _currTick;
            _value = (float)(1 + Math.Sin(ang * Math.PI / 180));
        }

        private void CalcValue_MaxAtMiddle()
        {
            float middle = (float)_totalTicks / 2;
            // The split uses integer division while middle is a float. With 15 total ticks, ticks
            // 0 to 6 use the first branch and climb from 0 toward 0.5. Tick 7 already uses the
            // second branch with an angle of -6 degrees, giving about 0.448, and the second half
            // reaches 1 at tick 15.
            if (_currTick < _totalTicks / 2)
            {
                float ang = 270 + _currTick * 90 / middle;
                _value = (float)((1 + Math.Sin(ang * Math.PI / 180)) / 2);
            }
            else
            {
                float ang = (_currTick - middle) * 90 / middle;
                _value = (float)(0.5 + Math.Sin(ang * Math.PI / 180) / 2);
            }
        }

        private void CalcValue_Sin0to90()
        {
            // The angle runs from 0 to 90 degrees, so the value rises quickly at first and
            // flattens near 1. The square-root variant below lifts the early values further.
            float ang = 90 / (float)_totalTicks * _currTick;
            _value = (float)Math.Sin(ang * Math.PI / 180);
        }

        private void CalcValue_SQRT_SIN_0to90()
        {
            float ang = 90 / (float)_totalTicks * _currTick;
            _value = (float)Math.Sqrt(Math.Sin(ang * Math.PI / 180));
        }

        private void UpdateValue()
        {
            switch (_function)
            {
                case ValueTimerFunctions.Linear:
                    CalcValue_Linear();
                    break;
                case ValueTimerFunctions.Sin_0to90:
                    CalcValue_Sin0to90();
                    break;
                case ValueTimerFunctions.Sin_270to360:
                    CalcValue_Sin270to360();
                    break;
                case ValueTimerFunctions.MaxAtMiddle:
                    CalcValue_MaxAtMiddle();
                    break;
                case ValueTimerFunctions.SQRT_SIN_0to90:
                    CalcValue_SQRT_SIN_0to90();
                    break;
                default:
                    break;
            }
            // Clamps the result to 0..1. An unrecognized Function leaves the previous value in
            // place before clamping.
            _value = Math.Min(Math.Max(_value, 0), 1);
        }

        public float Value
        {
            get { return _value; }
        }

        public int TotalTicks
        {
            get { return _totalTicks; }
            set { _totalTicks = value; }
        }

        public ValueTimerFunctions Function
        {
            get { return _function; }
            set { _function = value; }
        }
        public ValueTimerState State
        {
            get { return _state; }
            set { _state = value; }
        }

        public event EventHandler ReachedZero;
        public event EventHandler ReachedOne;

        public override void Restart()
        {
            if (!Enabled)
            {
                Start();
                return;
            }
            _restarting = true;
            Stop();
            Start();
            _restarting = false;
        }
		new public void Start() { Enabled = true; }
		new public void Stop() { Enabled = false; }

        /// <summary>
        /// Enabling reseeds the tick and value even during Restart, because _restarting guards only
        /// the base tick count. Disabling leaves the current tick and value untouched.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                if (value)
                {
                    if (_state == ValueTimerState.SmoothUp)
                    {
                        _currTick = 0;
                        _value = 0;
                    }
                    else
                    {
                        _currTick = _totalTicks;
                        _value = 1;
                    }

                }
                base.Enabled = value;
            }
        }

        /// <summary>
        /// The value is computed before the tick advances. With 15 total ticks going up, the ticks
        /// report positions 0 to 14, and the fifteenth tick forces 1, stops the timer and raises
        /// ReachedOne.
        /// </summary>
        protected override void UITimerWorker_Tick(object sender, EventArgs e)
        {
            if (!Enabled)
            {
                Stop();
                return;
            }
            UpdateValue();

            base.UITimerWorker_Tick(sender, e);

            if (_state == ValueTimerState.SmoothUp)
            {
                _currTick++;
                if (_currTick >= _totalTicks)
                {
                    _currTick = _totalTicks;
                    _value = 1;
                    Enabled = false;
                    if (ReachedOne != null)
                    {
                        ReachedOne(this, EventArgs.Empty);
                    }
                }
            }
            else
            {
                _currTick--;
                if (_currTick <= 0)
                {
                    _currTick = 0;
                    _value = 0;
                    Enabled = false;
                    if (ReachedZero != null)
                    {
                        ReachedZero(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
