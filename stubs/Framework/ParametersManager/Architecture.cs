// Stand-in for the framework's parameters-manager brick and port (outside the project): a brick that
// loads the models its module-list entry names and resolves paths MDL#model|... in them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;

namespace ParametersManager.Architecture
{
    public interface IParametersManagerPort
    {
        string PMId { get; }
        IModel GetModel(string modelId);
        IList<IModel> GetModels();
        IElement GetElement(string path);
        IAttribute GetAttribute(string path);
        void SaveModelData(string modelId);
    }

    public class ParametersManagerPort : IParametersManagerPort, KernelInterfaces.Architecture.IFunctionalPort
    {
        private readonly ParametersManagerBrick brick;

        public event KernelInterfaces.Architecture.IReleasingHandler Releasing;

        public ParametersManagerPort(ParametersManagerBrick brick, IArchitectureElement owner)
        {
            this.brick = brick;
        }

        public string PMId { get { return brick.Id; } }
        public IModel GetModel(string modelId) { return brick.GetModel(modelId); }
        public IList<IModel> GetModels() { return brick.GetModels(); }
        public IElement GetElement(string path) { return brick.GetElement(path); }
        public IAttribute GetAttribute(string path) { return brick.GetElement(path) as IAttribute; }
        public void SaveModelData(string modelId) { }
    }

    /// <summary>
    /// Its module-list entry names its model files: &lt;Brick ...&gt;&lt;Model file="X.PM.xml"/&gt;&lt;/Brick&gt;, read from the
    /// data folder when the brick initializes.
    /// </summary>
    public class ParametersManagerBrick : Brick
    {
        private readonly Dictionary<string, IModel> models = new Dictionary<string, IModel>();
        private readonly List<string> modelFiles = new List<string>();

        [ArchitectureLayer.Architecture.Attributes.ProvidedPort]
        public ParametersManagerPort parameterManagerPort;

        protected override void Loading(XmlDocument doc)
        {
            DoLoadConfiguration(doc);
        }

        protected virtual void DoLoadConfiguration(XmlDocument configDocument)
        {
            foreach (XmlElement model in configDocument.DocumentElement.SelectNodes("Model"))
                modelFiles.Add(model.GetAttribute("file"));
            parameterManagerPort = new ParametersManagerPort(this, this);
        }

        protected override void Initializing()
        {
            if (modelFiles.Count > 0)
                LoadModelsFromFiles(modelFiles.Select(f => kernel.GetFullAbsoluteDataPath(this, f)).ToList(), null);
        }

        public virtual void LoadModelsFromFiles(IList<string> modelFilePathsList, IList<string> modelDataBuffersList)
        {
            foreach (string file in modelFilePathsList)
                AddModel(Valorizations.Model.Model.Read(File.ReadAllText(file)));
        }

        public virtual void LoadModelFromResource(string moduleId, string modelBuffer, string modelDataBuffer)
        {
            AddModel(Valorizations.Model.Model.Read(modelBuffer));
        }

        public void AddModel(IModel model)
        {
            models[model.Id] = model;
        }

        public void UnloadModel(string modelId)
        {
            models.Remove(modelId);
        }

        public IModel GetModel(string modelId)
        {
            IModel model;
            return models.TryGetValue(modelId, out model) ? model : null;
        }

        public IList<IModel> GetModels()
        {
            return models.Values.ToList();
        }

        /// <summary>The element at MDL#model|..., or null.</summary>
        public IElement GetElement(string path)
        {
            int bar = path.IndexOf('|');
            string modelSegment = bar < 0 ? path : path.Substring(0, bar);
            if (!modelSegment.StartsWith("MDL#"))
                return null;
            IModel model = GetModel(modelSegment.Substring(4));
            if (model == null || bar < 0)
                return model;
            return model.GetChild(path.Substring(bar + 1)) as IElement;
        }
    }
}
