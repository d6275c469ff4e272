/*
 * Holds a serializable flag that records whether an event was handled.
 */
namespace KritikaMobile {
    using System;

    [Serializable]
    public class UIEvent {
        public bool handled { get; set; }

        public UIEvent() {
        }
    }
}
