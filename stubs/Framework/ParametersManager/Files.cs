// Stand-in for the framework's model files (outside the project): named lists of attributes of a model
// (e.g. the parameters a monitoring file names).
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Files
{
    public interface IFileContent
    {
        string GetName();
        IList<FileContentElement> GetContent();
    }

    public class FileContentElement
    {
        private readonly IAttribute attribute;

        public FileContentElement(IAttribute attribute)
        {
            this.attribute = attribute;
        }

        public IAttribute GetAttribute()
        {
            return attribute;
        }
    }

    public class FileContent : IFileContent
    {
        private readonly string name;
        private readonly List<FileContentElement> content = new List<FileContentElement>();

        public FileContent(string name)
        {
            this.name = name;
        }

        public string GetName() { return name; }
        public IList<FileContentElement> GetContent() { return content; }
    }
}
