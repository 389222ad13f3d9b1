/*
 * Input record for one sample: number, sex, name and mixes. Only Name raises change notification,
 * and Mixes can be replaced only within this assembly.
 */
using MethodicHelpers;

namespace MethodicsLib.Calculator.Input
{
    public class InputSample : PropertyChangedBase, ISampleForCalculation
    {
        public InputMix[] Mixes { get; internal set; }

        public int Num { get; set; }

        public Sex Sex { get; set; }

        private string _name;

        public string Name 
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

    }
}
