// Small working replacement for the Transitions animation library: moves int properties of an
// object to their destinations over a duration, accelerating, on a Windows Forms timer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace Transitions
{
    public class TransitionType_Acceleration
    {
        public TransitionType_Acceleration(int milliseconds)
        {
            Duration = milliseconds;
        }

        internal int Duration { get; private set; }
    }

    public class Transition
    {
        private readonly int _duration;
        private readonly List<Move> _moves = new List<Move>();
        private readonly Stopwatch _clock = new Stopwatch();
        private Timer _timer;

        public Transition(TransitionType_Acceleration transitionType)
        {
            _duration = Math.Max(1, transitionType.Duration);
        }

        public event EventHandler<Args> TransitionCompletedEvent;

        public void add(object target, string property, object destination)
        {
            // Destination is always converted to int, and start and step values are read and
            // written as int, so only int properties can be moved here; the Transitions library
            // also animates other property types such as double, float and Color.
            _moves.Add(new Move
            {
                Target = target,
                Property = target.GetType().GetProperty(property),
                Destination = Convert.ToInt32(destination)
            });
        }

        public void run()
        {
            foreach (var move in _moves)
            {
                move.Start = (int)move.Property.GetValue(move.Target, null);
            }

            _clock.Restart();
            _timer = new Timer { Interval = 15 };
            _timer.Tick += (sender, e) => Step();
            _timer.Start();
        }

        /// <summary>
        /// Ends the transition at once, with every property at its destination.
        /// </summary>
        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
                SetAll(1.0);
            }
        }

        private void Step()
        {
            var fraction = Math.Min(1.0, _clock.ElapsedMilliseconds / (double)_duration);

            SetAll(fraction * fraction);

            if (fraction >= 1.0)
            {
                _timer.Stop();
                _timer = null;
                TransitionCompletedEvent?.Invoke(this, new Args());
            }
        }

        private void SetAll(double progress)
        {
            foreach (var move in _moves)
            {
                var value = move.Start + (int)Math.Round((move.Destination - move.Start) * progress);
                move.Property.SetValue(move.Target, value, null);
            }
        }

        public class Args : EventArgs
        {
        }

        private class Move
        {
            public object Target;
            public PropertyInfo Property;
            public int Start;
            public int Destination;
        }
    }
}
