// Stand-in for the host's component framework, written for this project: the life cycle that the
// host runs on every component, its named service ports, and the project-state hooks.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.SystemDesk.Core;

namespace torneTec.SystemDesk.Core
{
    /// <summary>A named service container; a port can combine other ports.</summary>
    public class MultiPort : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
        private readonly List<MultiPort> ports = new List<MultiPort>();

        public MultiPort(string name, string owner, string interfaceName)
        {
            Name = name;
            Owner = owner;
            InterfaceName = interfaceName;
        }

        public string Name { get; }
        public string Owner { get; }
        public string InterfaceName { get; }

        public void AddService(Type serviceType, object service) => services[serviceType] = service;

        public void AddMultiPort(MultiPort port) => ports.Add(port);

        public object GetService(Type serviceType)
        {
            if (services.TryGetValue(serviceType, out object service)) return service;
            return ports.Select(port => port.GetService(serviceType)).FirstOrDefault(found => found != null);
        }
    }

}

namespace torneTec.SystemDesk.ComponentFoundation
{
    /// <summary>
    /// A component as the host runs it: parts and ports are created, provided and required ports
    /// connected, then it is prepared, started, running and shut down. The Project...Internal hooks
    /// follow the project state that ApplicationStateManager is asked for.
    /// </summary>
    public abstract class ComponentBase
    {
        protected ComponentBase()
        {
            ApplicationStateManager.GetInstance().ProjectStateChanged += OnProjectStateChanged;
        }

        protected T CreateIncludedComponentPart<T>() where T : new() => new T();

        protected MultiPort CreateMultiPort(string name, string owner, string interfaceName) => new MultiPort(name, owner, interfaceName);

        protected MultiPort CreateMultiPort(string name, string owner, Type interfaceType) => CreateMultiPort(name, owner, interfaceType.Name);

        // The host's order: Create, (the host fills the required ports), Connect, PrepareToStart,
        // StartupCompleted once the main window shows, OnRunning; ShutDownRequest, StartShutDown.
        public void Create()
        {
            CreateParts();
            CreateMultiPorts();
        }

        public void Connect()
        {
            ConnectProvidedInternal();
            ConnectRequiredInternal();
        }

        public void PrepareToStart() => PrepareToStartImpl();
        public void StartupCompleted() => StartupCompletedImpl();
        public void OnRunning() => OnRunningImpl();
        public bool ShutDownRequest() => ShutDownRequestImpl();
        public void StartShutDown() => StartShutDownImpl();

        protected virtual void CreateParts() { }
        protected virtual void CreateMultiPorts() { }
        protected virtual void ConnectProvidedInternal() { }
        protected virtual void ConnectRequiredInternal() { }
        protected virtual void PrepareToStartImpl() { }
        protected virtual void StartupCompletedImpl() { }
        protected virtual void OnRunningImpl() { }
        protected virtual bool ShutDownRequestImpl() => true;
        protected virtual void StartShutDownImpl() { }

        protected virtual void ProjectOpeningInternal() { }
        protected virtual void ProjectOpenedInternal() { }
        protected virtual void ProjectSavingInternal() { }
        protected virtual void ProjectSavedInternal() { }
        protected virtual void ProjectClosingInternal() { }
        protected virtual void ProjectClosedInternal() { }

        private void OnProjectStateChanged(ProjectStateEnum oldState, ProjectStateEnum newState)
        {
            if (newState == ProjectStateEnum.Busy) ProjectOpeningInternal();
            else if (oldState == ProjectStateEnum.Busy && newState == ProjectStateEnum.IdleWaitForSaving) ProjectOpenedInternal();
            else if (newState == ProjectStateEnum.BusySaving) ProjectSavingInternal();
            else if (newState == ProjectStateEnum.IdleSaved) ProjectSavedInternal();
            else if (newState == ProjectStateEnum.BusyClosing) ProjectClosingInternal();
            else if (oldState == ProjectStateEnum.BusyClosing && newState == ProjectStateEnum.IdleEmpty) ProjectClosedInternal();
        }

        /// <summary>Stops following the project state, for a host that drops the component.</summary>
        public void Detach() => ApplicationStateManager.GetInstance().ProjectStateChanged -= OnProjectStateChanged;
    }
}
