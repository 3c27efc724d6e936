/*
 * Tracks a match's progress as three flags, Start, Finish and Ended, each raising PropertyChanged
 * with its own name only when its value actually changes. Edited is a plain property that raises
 * no event. The class itself sets no order between the flags; any sequence of assignments is
 * accepted.
 */
using System;
using System.ComponentModel;

namespace BJJScore.Models
{
    public class MatchState
    {
        private bool _start;

        public event PropertyChangedEventHandler PropertyChanged;
        public bool Edited { get; set; }

        public bool Start
        {
            get => _start;
            set
            {
                // Setting the same value returns before assignment, so repeated sets of an
                // unchanged flag fire no event.
                if (object.Equals(_start, value)) return;
                _start = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Start"));
            }
        }

        private bool _finish;
        public bool Finish
        {
            get => _finish;
            set
            {
                if (object.Equals(_finish, value)) return;
                _finish = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Finish"));
            }
        }

        private bool _ended;
        public bool Ended
        {
            get => _ended;
            set
            {
                if (object.Equals(_ended, value)) return;
                _ended = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Ended"));
            }
        }
    }
}
