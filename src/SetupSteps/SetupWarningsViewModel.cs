/*
 * Shows the warnings for the given codes one data template at a time and then routes to a finish
 * step. The constructor asks the error-code handler for the matching templates, copies them into a
 * list and shows the first. Each Next removes the current template and shows the new first one.
 * Once the list is empty, the router moves to the finish step with restart if a reboot is needed,
 * or to the one without restart otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Interfaces;
using Interfaces.Core;
using Interfaces.ViewModels;

using Tools;

using ViewModels.Base;

namespace ViewModels.SetupSteps
{
    /// <summary>
    /// View model for the SetupWarningsView.
    /// </summary>
    /// <seealso cref="ViewModels.SetupSteps.StepViewModelBase" />
    /// <seealso cref="Interfaces.ViewModels.ISetupStepViewModel" />
    internal class SetupWarningsViewModel : StepViewModelBase, ISetupStepViewModel
    {
        private const string _dataTemplate = "SetupWarningsDataTemplate";
        private readonly IWizardRouter _router;
        private readonly List<string> _warningDataTemplates;
        private readonly bool _needReboot;
        private string _currentWarningDataTemplate;

        public SetupWarningsViewModel(IWizardRouter router, IErrorCodesHandler errorResourceProvider, bool needReboot, IEnumerable<InternalErrorCode> warningCodes)
        {
            _router = router;
            // ToList makes this class's own list, so Next can remove entries from it.
            _warningDataTemplates = errorResourceProvider.GetFilteredWarningsDataTemplates(warningCodes).ToList();
            _needReboot = needReboot;
            NextCommand = new RelayCommand(Next);
            // Called here so the first warning is shown at once; with no warnings, the constructor
            // itself moves the router to a finish step.
            MoveToNextWarning();
        }

        public string DataTemplate => _dataTemplate;

        public ICommand NextCommand { get; }

        public string CurrentWarningDataTemplate
        {
            get => _currentWarningDataTemplate;
            private set
            {
                if (_currentWarningDataTemplate != value)
                {
                    _currentWarningDataTemplate = value;
                    OnPropertyChanged(nameof(CurrentWarningDataTemplate));
                }
            }
        }

        private void Next()
        {
            // Remove deletes only the first equal entry; with [A, A, B] the first Next leaves [A,
            // B], so A is shown again.
            _warningDataTemplates.Remove(CurrentWarningDataTemplate);
            MoveToNextWarning();
        }

        private void MoveToNextWarning()
        {
            if (_warningDataTemplates.IsEmpty())
            {
                MoveToFinishStep();
                return;
            }

            // The list is not empty here, so this always yields an entry.
            CurrentWarningDataTemplate = _warningDataTemplates.FirstOrDefault();
        }

        private void MoveToFinishStep()
        {
            if (_needReboot)
            {
                _router.MoveToStep(_router.FinishViewModel);
                return;
            }

            _router.MoveToStep(_router.FinishWithoutRestartViewModel);
        }
    }
}
