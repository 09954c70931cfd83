using System;

namespace Fenvovan.LORRERIX.HmiIntegration {
    /// <summary>
    /// What the presenter needs of the window: its UI thread, where the view model is changed.
    /// </summary>
    public interface IView {
        /// <summary>
        /// Runs the action on the UI thread and returns when it has run.
        /// </summary>
        void ExecuteOnUIThread(Action a);
    }
}
