/*
 * Pairs a button ID, stored as an int, with its pressed state.
 */
namespace LocalInput {
    public struct InputButton {
        public int ButtonID;
        public bool State;

        public InputButton(ButtonIDs buttonID, bool state) {
            ButtonID = (int)buttonID;
            State = state;
        }
    }
}
