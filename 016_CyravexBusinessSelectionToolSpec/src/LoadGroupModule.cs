/*
 * Groups modules under one module with supply, together with a count fixed at construction and a
 * fullness flag that callers set; the class only holds this state and checks none of it.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Business.SelectionTool.Specific
{
    public class LoadGroupModule
    {
        private readonly int _count;
        private readonly Module _moduleWithSupply;
        private bool _isFull;
        private IEnumerable<Module> _modules;

        public LoadGroupModule(Module moduleWithSupply, int count)
        {
            _moduleWithSupply = moduleWithSupply;
            _count = count;
            // Modules starts as an empty list rather than null, so callers can enumerate it before
            // assigning; the setter replaces the whole sequence.
            Modules = new List<Module>();
            _isFull = false;
        }

        public int Count
        {
            get { return _count; }
        }

        public IEnumerable<Module> Modules
        {
            get { return _modules; }
            set { _modules = value; }
        }

        public Module ModuleWithSupply
        {
            get { return _moduleWithSupply; }
        }

        public bool IsFull
        {
            get { return _isFull; }
            set { _isFull = value; }
        }
    }
}
