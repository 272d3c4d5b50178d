// Stand-in for the learning toolkit's ActionBuffers and ActionSegment (Unity.MLAgents.Actuators): the
// actions of one decision, one value per discrete branch.
namespace Unity.MLAgents.Actuators
{
    public readonly struct ActionSegment<T> where T : struct
    {
        private readonly T[] _array;

        public ActionSegment(T[] array)
        {
            _array = array;
        }

        public T this[int index]
        {
            get => _array[index];
            set => _array[index] = value;
        }
    }

    public readonly struct ActionBuffers
    {
        public ActionBuffers(ActionSegment<int> discreteActions)
        {
            DiscreteActions = discreteActions;
        }

        public ActionSegment<int> DiscreteActions { get; }
    }
}
