namespace Configurator.ViewModels
{
    /// <summary>
    /// Result is 1 for save, -1 for don't save and 0 for cancel, which is also what closing the
    /// window leaves.
    /// </summary>
    public class ConfirmationViewModel : MessageViewModel
    {
        protected int _result;

        public int Result
        {
            get => _result;
            set => SetProperty(ref _result, value);
        }
    }
}
