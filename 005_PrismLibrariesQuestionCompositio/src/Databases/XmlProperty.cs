namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// One named value of an XML entity, as kept by <see cref="XmlPropertyCollection"/>.
    /// </summary>
    public class XmlProperty
    {
        private readonly string name;
        private readonly string value;

        internal XmlProperty(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name
        {
            get { return name; }
        }

        public string Value
        {
            get { return value; }
        }
    }
}
