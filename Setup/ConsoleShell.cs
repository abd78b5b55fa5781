/*
 * Drives the wizard's view models from text actions and prints their state to a writer. The
 * constructor subscribes to MainViewModel changes and then prints the current step. Each later
 * CurrentStep change moves the step subscription from the old step to the new one, so only the
 * shown step's changes are printed. Execute echoes the action. An action with '=' goes to SetFlag;
 * any other action runs a command found by reflection, first on the step and then on
 * MainViewModel. Every value is printed through PrintChange, which writes collections one item per
 * line.
 */
using Interfaces.ViewModels;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using ViewModels;

namespace Setup
{
    /// <summary>
    /// Plays the window's part: prints each step and every property change, and runs one action
    /// a line: a step's command by name (Next runs NextCommand), Close (the window's close
    /// button), Yes or No (the close prompt), or Name=true|false for a bool property of the step.
    /// A command is refused while its IsXEnabled property is false, as a disabled button is.
    /// </summary>
    public class ConsoleShell
    {
        private readonly MainViewModel _mainViewModel;
        private readonly TextWriter _output;
        /// <summary>
        /// The step whose PropertyChanged this shell listens to. It is null until the constructor's
        /// ShowStep sets it.
        /// </summary>
        private ISetupStepViewModel _shownStep;

        public ConsoleShell(MainViewModel mainViewModel, TextWriter output)
        {
            _mainViewModel = mainViewModel;
            _output = output;
            // Later CurrentStep switches arrive here and re-run ShowStep. No event announces the
            // step that is already current, so the call below prints it.
            _mainViewModel.PropertyChanged += OnMainPropertyChanged;
            ShowStep();
        }

        public void Execute(string action)
        {
            _output.WriteLine("> " + action);
            var step = _mainViewModel.CurrentStep;
            // A count of 2 keeps any further '=' in the value, so 'A=b=c' gives name 'A' and value
            // 'b=c', which then fails bool parsing. Any '=' makes the action an assignment, never
            // a command.
            var assignment = action.Split('=', 2);
            if (assignment.Length == 2)
            {
                SetFlag(step, assignment[0].Trim(), assignment[1].Trim());
                return;
            }

            var name = action.Trim();
            // A step property named NameCommand is tried before MainViewModel's. GetProperty is
            // case-sensitive here, so 'next' does not match NextCommand. A property that is not an
            // ICommand also ends as null and is reported as unknown.
            var command = (step.GetType().GetProperty(name + "Command")?.GetValue(step) ??
                           typeof(MainViewModel).GetProperty(name + "Command")?.GetValue(_mainViewModel)) as ICommand;
            if (command == null)
            {
                _output.WriteLine($"Unknown action: {action}");
            }
            else if (step.GetType().GetProperty($"Is{name}Enabled")?.GetValue(step) is false)
            {
                // Reached only when the step has an IsNameEnabled property whose value is false. A
                // step without such a property gives null, which 'is false' does not match, so the
                // command runs.
                _output.WriteLine($"Refused: {name} is disabled.");
            }
            else if ((name == "Yes" || name == "No") && !_mainViewModel.IsCloseDialogOpened)
            {
                // Yes and No answer the close prompt, so they are refused while
                // IsCloseDialogOpened is false, even when the command exists.
                _output.WriteLine("Refused: no prompt is open.");
            }
            else
            {
                // Commands run with a null parameter, as a button without a CommandParameter would
                // send.
                command.Execute(null);
            }
        }

        /// <summary>
        /// A button's IsXEnabled state is the step's own, so it is not set from here.
        /// </summary>
        private void SetFlag(ISetupStepViewModel step, string name, string value)
        {
            var property = step.GetType().GetProperty(name);
            // The pair is reported as unknown in any of these cases: the property is missing or
            // has no public setter; its name ends in 'Enabled'; the value does not parse, where
            // bool.TryParse ignores case, so 'True' passes and 'maybe' fails; or the type is
            // neither bool nor bool?. The null check comes first, so PropertyType is read only for
            // a found property.
            if (property?.GetSetMethod() == null || name.EndsWith("Enabled") || !bool.TryParse(value, out var flag) ||
                (property.PropertyType != typeof(bool) && property.PropertyType != typeof(bool?)))
            {
                _output.WriteLine($"Unknown action: {name}={value}");
                return;
            }

            // The boxed bool fits both bool and bool? properties.
            property.SetValue(step, flag);
        }

        private void OnMainPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A step switch re-subscribes and reprints the whole step, instead of printing
            // CurrentStep's string form.
            if (e.PropertyName == nameof(MainViewModel.CurrentStep))
            {
                ShowStep();
                return;
            }

            PrintChange(_mainViewModel, e.PropertyName);
            // The prompt line is written only when the dialog opens, not when it closes. Its key
            // comes from the current step's CloseReason, CLOSE_APP_PROMPT unless the step changed
            // it.
            if (e.PropertyName == nameof(MainViewModel.IsCloseDialogOpened) && _mainViewModel.IsCloseDialogOpened)
            {
                _output.WriteLine($"Prompt: {_mainViewModel.CurrentStep.CloseReason.CloseInformationKey} (Yes/No)");
            }
        }

        private void ShowStep()
        {
            // Unsubscribing keeps a step that is no longer shown from printing its later changes.
            // On the first call _shownStep is null and this branch is skipped.
            if (_shownStep is INotifyPropertyChanged oldStep)
            {
                oldStep.PropertyChanged -= OnStepPropertyChanged;
            }

            // Every step must implement INotifyPropertyChanged, because the next line casts
            // without a check.
            _shownStep = _mainViewModel.CurrentStep;
            ((INotifyPropertyChanged)_shownStep).PropertyChanged += OnStepPropertyChanged;

            _output.WriteLine($"== {_shownStep.DataTemplate}");
            var properties = _shownStep.GetType().GetProperties();
            // Prints every public property except the template name already in the header, the
            // CloseReason object and the commands, which are listed by name afterwards.
            foreach (var property in properties.Where(p => p.Name != nameof(ISetupStepViewModel.DataTemplate) &&
                                                           p.PropertyType != typeof(CloseReason) &&
                                                           p.PropertyType != typeof(ICommand)))
            {
                PrintChange(_shownStep, property.Name);
            }

            // Removing 'Command' lists NextCommand as Next, the same word Execute accepts.
            var commands = properties.Where(p => p.PropertyType == typeof(ICommand)).Select(p => p.Name.Replace("Command", ""));
            _output.WriteLine("  Commands: " + string.Join(", ", commands));
        }

        private void OnStepPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PrintChange(sender, e.PropertyName);
        }

        private void PrintChange(object source, string propertyName)
        {
            // Every name raised must be a public property of the source, because the result of
            // GetProperty is used without a check.
            var value = source.GetType().GetProperty(propertyName).GetValue(source);
            // A string is an IEnumerable of char, so it is excluded here and printed on one line.
            // An empty collection prints only its header line.
            if (value is IEnumerable items && !(value is string))
            {
                _output.WriteLine($"  {propertyName}:");
                foreach (var item in items)
                {
                    _output.WriteLine($"    - {item}");
                }
                return;
            }

            _output.WriteLine($"  {propertyName}: {value ?? "(none)"}");
        }
    }
}
