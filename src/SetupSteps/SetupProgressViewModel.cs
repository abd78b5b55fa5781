/*
 * Mirrors setup progress from the model into a bindable CurrentProgress for the progress step. The
 * constructor subscribes to the model's ProgressChanged event, each report sets the property,
 * which notifies the view only when the value differs, and the handler unsubscribes itself once a
 * report of 100 arrives.
 */
using Interfaces;
using Interfaces.ViewModels;

namespace ViewModels.SetupSteps
{
    /// <summary>
    /// View model for the SetupProgressView.
    /// </summary>
    /// <seealso cref="ViewModels.SetupSteps.StepViewModelBase" />
    /// <seealso cref="Interfaces.ViewModels.ISetupStepViewModel" />
    public class SetupProgressViewModel : StepViewModelBase, ISetupStepViewModel
    {
        private const string _dataTemplate = "SetupProgressDataTemplate";

        private readonly ISetupModel _model;
        private readonly IWizardRouter _router;
        private int _progress;

        public SetupProgressViewModel(ISetupModel model, IWizardRouter router)
        {
            _router = router;
            _model = model;
            _model.ProgressChanged += OnProgressChanged;
            // Closing is turned off for this step, and nothing in this class turns it back on.
            IsCloseEnabled = false;
        }

        public string DataTemplate => _dataTemplate;

        public int CurrentProgress
        {
            get => _progress;
            private set
            {
                if (_progress != value)
                {
                    _progress = value;
                    OnPropertyChanged(nameof(CurrentProgress));
                }
            }
        }

        private void OnProgressChanged(object sender, int e)
        {
            CurrentProgress = e;
            // Only a report of exactly 100 detaches the handler; any other value keeps it
            // subscribed, so later reports still update CurrentProgress.
            if (CurrentProgress == 100)
            {
                _model.ProgressChanged -= OnProgressChanged;
            }
        }
    }
}
