/*
 * Starts a named stopwatch and returns the handle that later stops it.
 */
namespace CylaZo.Performance
{
    public interface IStopwatchService
    {
        IStopwatch StartStopwatch(string naam);
    }
}
