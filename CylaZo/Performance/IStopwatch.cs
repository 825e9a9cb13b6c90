/*
 * A running timer; Stop ends it and returns a long value.
 */
namespace CylaZo.Performance
{
    public interface IStopwatch
    {
        long Stop();
    }
}
