/*
 * Implements ITransitionSupport with a transition method that does nothing.
 */
namespace GalteDor.Transitions
{
    public class NullTransitionSupport : ITransitionSupport
    {
        public void TransitionToThisData(object dataContext) { }
    }
}
