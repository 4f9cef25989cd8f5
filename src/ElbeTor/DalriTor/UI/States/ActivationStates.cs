/*
 * Enumerates screens and progress states of an activation UI, numbered implicitly 0 to 8.
 */
namespace ElbeTor.DalriTor.UI.States
{
    public enum ActivationStates
    {
        WelcomeScreen,
        TrialScreen,
        TrialProgressScreen,
        ActivationScreen,
        ActivationInProgress,
        SuccessScreen,
        ErrorScreen,
        /// <summary>
        /// Placed after ErrorScreen, so its value is 7, apart from the other trial states.
        /// </summary>
        StartTrialScreen,
        TrialExpiredScreen
    }
}
