namespace TelteRel.WpfControl.Editors
{
    public class LocalizedValue
    {
        public object Value { get; }

        public string Name { get; }

        public LocalizedValue(object value, string name)
        {
            Value = value;
            Name = name;
        }
    }
}
