namespace BELVONO.Scenarios
{
    /// <summary>
    /// A saved breakdown state, as BreakdownSave loads it.
    /// </summary>
    public class BreakdownEntry : IBreakdownEntry
    {
        public string Uuid { get; }
        public string Name { get; }
        public bool IsBroken { get; }

        public BreakdownEntry(string uuid, string name, bool isBroken)
        {
            Uuid = uuid;
            Name = name;
            IsBroken = isBroken;
        }
    }
}
