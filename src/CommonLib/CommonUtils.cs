namespace CommonLib
{
    /// <summary>
    /// Callback types shared by the views and popups.
    /// </summary>
    public static class CommonUtils
    {
        public delegate void GenericCallback();
        public delegate void GenericCallbackWithData(object data);
    }
}
