using System;

namespace Assets.Platform.WebApi
{
    public enum ActionRepeatableState
    {
        Success,
        Fail
    }

    public class ActionRepeatableEventArgs : EventArgs
    {
        public ActionRepeatableState Status;
        public string Message;
    }

    /// <summary>
    /// An action that reports back with Success or Fail. A failure runs it again while attempts
    /// remain; Completed is raised with the success, or with the failure once the attempts are used
    /// up.
    /// </summary>
    public class ActionRepeatable
    {
        private Action action;
        private int attemptsLeft;

        public event EventHandler<ActionRepeatableEventArgs> Completed = (sender, args) => { };

        public string NameForDebug { get; private set; }

        /// <summary>
        /// When the action last failed.
        /// </summary>
        public DateTime Time { get; private set; }

        public void AddAction(Action action, int attempts, string name)
        {
            this.action = action;
            attemptsLeft = attempts;
            NameForDebug = name;
        }

        public void Invoke()
        {
            attemptsLeft--;
            action();
        }

        public void Success()
        {
            Completed(this, new ActionRepeatableEventArgs() { Status = ActionRepeatableState.Success });
        }

        public void Fail(string message)
        {
            Time = DateTime.UtcNow;
            if (attemptsLeft > 0)
            {
                Invoke();
                return;
            }

            Completed(this, new ActionRepeatableEventArgs() { Status = ActionRepeatableState.Fail, Message = message });
        }

        /// <summary>
        /// Runs the action again with a new number of attempts.
        /// </summary>
        public void TryAgain(int attempts)
        {
            attemptsLeft = attempts;
            Invoke();
        }
    }
}
