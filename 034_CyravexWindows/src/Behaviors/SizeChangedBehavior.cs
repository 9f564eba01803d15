/*
 * Behavior that runs its command on every SizeChanged of the element passed to its constructor.
 * The parameter is an array holding the originally bound parameter, the sender and the event
 * arguments.
 */
namespace Cyravex.Windows.Behaviors
{
    using System.Linq.Expressions;
    using System.Windows;

    public class SizeChangedBehavior : CommandBehaviorBase <FrameworkElement>
    {
        public SizeChangedBehavior (FrameworkElement element) : base ( element )
            {
                element.SizeChanged += OnSizeChanged;
            }

        private object InitialCommandParameter
            {
                get;
                set;
            }

        /// <summary>
        /// A separate flag is used because the captured parameter may itself be null.
        /// </summary>
        private bool initialCommandParameterCaptured;

        private void OnSizeChanged (object sender, SizeChangedEventArgs e)
            {
                var element = sender as FrameworkElement;
                var dependencyObject = e.OriginalSource as DependencyObject;


                // Events whose OriginalSource is not a DependencyObject run no command.
                if ( ( element == null ) || ( dependencyObject == null ) )
                    {
                        return;
                    }


                // The parameter is captured only once. Otherwise the second event would read back
                // the array set by the first and nest it as its first element.
                if ( !initialCommandParameterCaptured )
                    {
                        InitialCommandParameter = CommandParameter;
                        initialCommandParameterCaptured = true;
                    }


                CommandParameter = new[]
                                       {
                                           InitialCommandParameter,
                                           sender,
                                           e
                                       };
                ExecuteCommand ( );
            }
    }
}
