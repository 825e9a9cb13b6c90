namespace FenleRex
{
  /// <summary>
  /// Callback that receives texture face style data through its single argument.
  /// </summary>
  public delegate void TextureVlakstijlCallbackDelegate(TextureVlakstijlCallbackArgs Args);

} // End of namespace FenleRex
