/*
 * Declares a parameterless delegate that returns bool, named for a cancel check.
 */
namespace RevitWoonConnect
{
    public delegate bool DhReCancelDelegate();
}
