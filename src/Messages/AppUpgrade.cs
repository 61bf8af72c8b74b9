namespace Messages
{
    /// <summary>
    /// A newer app version: the text to show and where to get it.
    /// </summary>
    public class AppUpgrade : BaseMessage
    {
        public AppUpgrade() : base(-1, 1, string.Empty, MessageIDConstants.APPUPGRADE)
        {
        }
        public string newVersion{get;set;}
        public string header{get;set;}
        public string message{get;set;}
        public string buttonText{get;set;}
        /// <summary>
        /// When true, the app should not be usable until it is updated.
        /// </summary>
        public bool forcedUpdate{get;set;}
        public string appURL{get;set;}
    }
}
