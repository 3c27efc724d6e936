/*
 * Holds one competitor's name and running tallies of score, advantages and penalties. Each of the
 * three counters raises PropertyChanged with its own property name whenever it takes a new value,
 * so bound views can refresh. Name is a plain property and raises no event.
 */
using System;
using System.ComponentModel;

namespace BJJScore.Models
{
    public class Competitor : INotifyPropertyChanged
    {
        private int _score = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Score
        {
            get => _score;
            set
            {
                // Assigning the current value returns early, so listeners hear only real changes;
                // for example, setting Score from 2 to 2 raises nothing.
                if (object.Equals(_score, value)) return;
                _score = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Score"));
            }
        }

        public string Name { get; set; }

        private int _advantages = 0;
        public int Advantages
        {
            get => _advantages;
            set
            {
                if (object.Equals(_advantages, value)) return;
                _advantages = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Advantages"));
            }
        }

        private int _pentalties;
        public int Penalties
        {
            get => _pentalties;
            set
            {
                if (object.Equals(_pentalties, value)) return;
                _pentalties = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Penalties"));
            }
        }
    }
}
