using Interfaces.ViewModels;

using ViewModels.Base;

namespace ViewModels.SetupSteps
{
    /// <summary>
    /// Base class for view model of the setup wizard steps.
    /// </summary>
    /// <seealso cref="ViewModels.Base.NotifyPropertyChanged" />
    public class StepViewModelBase : NotifyPropertyChanged
    {
        /// <summary>
        /// Gets the reason from which the wizard is closed.
        /// </summary>
        /// <value>
        /// The reason.
        /// </value>
        public CloseReason CloseReason { get; } = new CloseReason();

        /// <summary>
        /// Steps can be closed by default. A derived step clears this while closing must be
        /// blocked, as the progress step does.
        /// </summary>
        public bool IsCloseEnabled { get; protected set; } = true;
    }
}
