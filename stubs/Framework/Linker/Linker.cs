// Stand-in for the framework's linker (outside the project): binds model attributes to a panel's ids.
using System;
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Elements;

namespace Linker
{
    /// <summary>What the linker delivers the linked attributes to.</summary>
    public interface ILinkerOwner
    {
        void NotificationLinkedDataHasChanged(object objectId, object newValue);
    }

    public interface ILinker
    {
        void RegisterLink(object id, string path);
        void UnRegisterLink(object id);
    }

    /// <summary>
    /// Links an id of the panel's choice to the attribute at "&lt;element id&gt;|MDL#...": the panel gets the value
    /// (a list for a list of strings, else its text) at once, then on each change, on its own thread, with
    /// the very id object it registered. Ids are matched by Equals.
    /// </summary>
    public class LinkManager : ILinker
    {
        private class Link
        {
            public object Id;
            public IAttribute Attribute;
            public IAttributeValueChangedHandler Handler;
        }

        private readonly IKernel kernel;
        private readonly FunctionalPanel panel;
        private readonly List<Link> links = new List<Link>();

        public LinkManager(IKernel kernel, FunctionalPanel panel)
        {
            this.kernel = kernel;
            this.panel = panel;
        }

        public void RegisterLink(object id, string path)
        {
            IAttribute attribute = ElementPath.GetAttribute(path, kernel);
            if (attribute == null)
                throw new ArgumentException("No attribute at " + path);
            Link link = new Link { Id = id, Attribute = attribute };
            link.Handler = (sender, changed) => UiThread.Run(panel, () => Deliver(link));
            links.Add(link);
            attribute.ValueChanged += link.Handler;
            Deliver(link);
        }

        public void UnRegisterLink(object id)
        {
            foreach (Link link in links.Where(l => Equals(l.Id, id)).ToList())
            {
                link.Attribute.ValueChanged -= link.Handler;
                links.Remove(link);
            }
        }

        /// <summary>Writes the value into the attribute linked to that id.</summary>
        public void ChangeModelData<T>(object id, T value)
        {
            foreach (Link link in links.Where(l => Equals(l.Id, id)).ToList())
                link.Attribute.ChangeFrom(this, value);
        }

        private void Deliver(Link link)
        {
            if (links.Contains(link))
                panel.NotificationLinkedDataHasChanged(link.Id, link.Attribute is ListOfStringsAttribute ? link.Attribute.AsObject() : link.Attribute.AsString());
        }
    }
}

namespace Linker.Framework.Attributes { internal class Imported { } }
namespace Linker.Framework.Model { internal class Imported { } }
