using System;
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ValueObjects
{
    /// <summary>
    /// Add remove io device delta object
    /// </summary>
    public class IoDeviceChangeDelta
    {
        /// <summary>
        /// Both lists are created on the first add; until then the getters return a new empty list
        /// each time, never null.
        /// </summary>
        private IList<Module> _articlesToRemove;
        private IList<IoLinkDevice> _devicesToAdd;

        /// <summary>
        /// Gets the list with modules/articles to remove.
        /// </summary>
        /// <value>
        /// The list modules to remove.
        /// </value>
        public IEnumerable<Module> ArticlesToRemove => _articlesToRemove ?? new List<Module>();

        /// <summary>
        /// Add device to list.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <exception cref="System.ArgumentNullException">module</exception>
        public void AddArticleToRemove(Module module)
        {
            // Null modules are rejected so callers can enumerate ArticlesToRemove without null
            // checks.
            if (null == module)
                throw new ArgumentNullException("module");
            if (_articlesToRemove == null)
                _articlesToRemove = new List<Module>();
            _articlesToRemove.Add(module);
        }

        /// <summary>
        /// Gets the io devices to add.
        /// </summary>
        /// <value>
        /// The devices to add.
        /// </value>
        public IEnumerable<IoLinkDevice> DevicesToAdd => _devicesToAdd ?? new List<IoLinkDevice>();

        /// <summary>
        /// Add device to list.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <exception cref="System.ArgumentNullException">device</exception>
        public void AddDevice(IoLinkDevice device)
        {
            // Null devices are rejected so DevicesToAdd never holds null.
            if (device == null)
                throw new ArgumentNullException("device");
            if(_devicesToAdd==null)
                _devicesToAdd = new List<IoLinkDevice>();
            _devicesToAdd.Add(device);
        }
    }
}
