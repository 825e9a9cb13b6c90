namespace BelnoNor
{
    /// <summary>
    /// What a splash form shown by SplashManager takes from the program while it starts.
    /// </summary>
    public interface ISplashForm
    {
        void SetText(string Status);
        void SetProgress(int Progress);
        void SetData(object Data);
    }
}
