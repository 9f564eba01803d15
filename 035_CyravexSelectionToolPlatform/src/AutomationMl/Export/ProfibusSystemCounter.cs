/*
 * Holds an integer counter that starts at a value the caller gives and can only be read or raised
 * by one.
 */
namespace Cyravex.SelectionTool.Platform.AutomationMl.Export
{
    internal class ProfibusSystemCounter
    {
        private int _counter;

        public ProfibusSystemCounter(int counterStart)
        {
            _counter = counterStart;
        }

        public int Get()
        {
            return _counter;
        }

        public void Increment()
        {
            _counter++;
        }
    }
}
