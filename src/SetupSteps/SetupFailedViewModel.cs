/*
 * Failure step that turns either an exception or a list of internal error codes into user-facing
 * messages and shows them with the log file path. Both constructors reject a null logger or error
 * handler. Both set the close reason to install failure with no prompt, and both build the message
 * list once, at construction. Quit runs the close action passed in, because this step has no
 * router.
 */
using Interfaces.Core;
using Interfaces.Logging;
using Interfaces.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Interfaces;
using ViewModels.Base;
using WindowsError = Interfaces.Core.SystemApi.WindowsError;
using SetupRST.Tools;

namespace ViewModels.SetupSteps
{
    public class SetupFailedViewModel : StepViewModelBase, ISetupStepViewModel, INotifyPropertyChanged
    {
        private const string _dataTemplate = "SetupFailedDataTemplate";

        private readonly ILogger _logger;

        public SetupFailedViewModel(
            ILogger logger,
            Exception exception,
            IErrorCodesHandler errorCodesHandler,
            Action cancelAction)
        {
            logger.ThrowOnNull(nameof(logger));
            errorCodesHandler.ThrowOnNull(nameof(errorCodesHandler));
            _logger = logger;
            CloseReason.CloseRetCode = WindowsError.ERROR_INSTALL_FAILURE;
            CloseReason.ShouldPromptOpened = false;
            ErrorMessages = GetErrorMessages(errorCodesHandler, exception);
            QuitCommand = new RelayCommand(cancelAction);
        }

        public SetupFailedViewModel(
            ILogger logger,
            IEnumerable<InternalErrorCode> errorCodes,
            IErrorCodesHandler errorCodesHandler,
            Action cancelAction)
        {
            logger.ThrowOnNull(nameof(logger));
            errorCodesHandler.ThrowOnNull(nameof(errorCodesHandler));
            _logger = logger;
            CloseReason.CloseRetCode = WindowsError.ERROR_INSTALL_FAILURE;
            CloseReason.ShouldPromptOpened = false;
            ErrorMessages = GetErrorMessages(errorCodesHandler, errorCodes);
            QuitCommand = new RelayCommand(cancelAction);
        }

        public string DataTemplate => _dataTemplate;

        /// <summary>
        /// This is read from the logger each time the property is read, not copied at construction.
        /// </summary>
        public string LogPath => _logger.LogPath;

        public IEnumerable<string> ErrorMessages { get; }
        public ICommand QuitCommand { get; }

        /// <summary>
        /// Gives one message per code, in input order. An empty sequence gives an empty list, and
        /// duplicate codes give duplicate messages.
        /// </summary>
        private IEnumerable<string> GetErrorMessages(
            IErrorCodesHandler errorCodesHandler,
            IEnumerable<InternalErrorCode> errors)
        {
            var errorMessages = new List<string>();

            foreach (var errorCode in errors)
            {
                errorMessages.Add(errorCodesHandler.GetUserFriendlyMessage(errorCode));
            }

            return errorMessages;
        }

        private IEnumerable<string> GetErrorMessages(
           IErrorCodesHandler errorCodesHandler,
           Exception exception)
        {
            var errorMessages = new List<string>();

            // An AggregateException is expanded one level, so each inner exception gets its own
            // message; an aggregate with two inner exceptions gives two messages. Aggregates
            // nested inside it go to the handler whole.
            if (exception is AggregateException aggregateException)
            {
                foreach (var ex in aggregateException.InnerExceptions)
                {
                    errorMessages.Add(errorCodesHandler.GetUserFriendlyMessage(ex));
                }
            }
            else
            {
                errorMessages.Add(errorCodesHandler.GetUserFriendlyMessage(exception));
            }

            return errorMessages;
        }
    }
}
