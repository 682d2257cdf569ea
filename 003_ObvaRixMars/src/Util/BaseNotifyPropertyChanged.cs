/*
 * Base class that raises PropertyChanged for data-bound models.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ObvaRix.Mars.Util
{
    public abstract class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name. Copying the handler first keeps a
        /// concurrent unsubscribe from nulling it between the check and the call.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
