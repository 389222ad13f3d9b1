/*
 * A double holder that calls OnPropertyChanged for Value on every assignment, whether or not the
 * value actually changed.
 */
using MethodicHelpers;

namespace MethodicsLib.Calculator
{
    public class ValuableParameter : PropertyChangedBase
    {
        private double _value;

        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }
}
