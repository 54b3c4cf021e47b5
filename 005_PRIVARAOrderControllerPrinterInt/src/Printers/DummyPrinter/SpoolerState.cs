namespace PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter
{
    internal class SpoolerState
    {
        public enum Status
        {
            Ready,
            Printing,
        }
        private Status _current;
        public Status Current
        {
            get { return _current; }
            set
            {
                // IsChanged is recomputed on every set, so assigning the same value clears it;
                // Previous only moves when the value actually differs.
                IsChanged = !(_current == value);
                if (IsChanged)
                {
                    Previous = _current;
                    _current = value;
                }
            }
        }
        public Status Previous { get; private set; }
        public bool IsChanged { get; private set; }
    }
}
