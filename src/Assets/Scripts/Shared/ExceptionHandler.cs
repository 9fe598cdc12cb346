using System;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Writes every exception that no code caught to the log, with its stack trace. Bootstraper
    /// initializes it once per launch, right after the server constants are loaded.
    /// </summary>
    public class ExceptionHandler
    {
        #region Initialization

        private bool _isInitialized = false;

        #endregion Initialization

        #region singleton realization

        private ExceptionHandler()
        {
        }

        private static ExceptionHandler _instance;

        public static ExceptionHandler Instance
        {
            get { return _instance ?? (_instance = new ExceptionHandler()); }
        }

        #endregion singleton realization

        #region Init

        /// <summary>
        /// Bootstraper.Run starts again from the top after a failed step, so a second call returns
        /// here and the handler is attached only once.
        /// </summary>
        public void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            _isInitialized = true;
        }

        #endregion Init

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = e.ExceptionObject as Exception;
            if (exception != null)
            {
                DebugLogger.LogException(exception);
            }
            else
            {
                DebugLogger.LogError(e.ExceptionObject);
            }
        }
    }
}
