/*
 * Defines the messages for application-module lifecycle events: wizard end, modules loaded,
 * waiting for input, closing, and a module being selected or unselected. The selection message
 * carries the target module and an optional sub-module, and its subclasses mark which kind of
 * module was chosen. The dialog variant also carries a background module, a view and an
 * identifiable object. Every message derives from the messaging base class and hands the sender to
 * it.
 */
using Cyravex.Messaging;

namespace Cyravex.Base.SelectionTool.Message
{
    public class WizardEndedTechMessage : Cyravex.Messaging.Message
    {
        public WizardEndedTechMessage(object sender)
            : base(sender)
        {
        }
    }

    public class AppModuleSelectedTechMessage : Cyravex.Messaging.Message
    {
        /// <summary>
        /// subModule defaults to null. AppModule is fixed at construction, while SubModule and
        /// AdditionalInformation can be changed later by any holder of the message.
        /// </summary>
        public AppModuleSelectedTechMessage(object sender, string appModule, string subModule = null)
            : base(sender)
        {
            AppModule = appModule;
            SubModule = subModule;
        }

        public object AdditionalInformation { get; set; }
        public string AppModule { get; private set; }
        public string SubModule { get; set; }
    }

    public class ApplicationModulesLoadedTechMessage : Cyravex.Messaging.Message
    {
        public ApplicationModulesLoadedTechMessage(object sender)
            : base(sender)
        {
        }
    }

    public class ApplicationWaitingForInputMessage : Cyravex.Messaging.Message
    {
        public ApplicationWaitingForInputMessage(object sender)
            : base(sender)
        {
        }
    }

    public class AppModuleUnselectedTechMessage : Cyravex.Messaging.Message
    {
        public AppModuleUnselectedTechMessage(object sender, string appModule)
            : base(sender)
        {
            AppModule = appModule;
        }

        public string AppModule { get; private set; }
    }

    /// <summary>
    /// A selection message that also names a background module, a view and an optional identifiable
    /// object.
    /// </summary>
    public class DialogModuleSelectedTechMessage : AppModuleSelectedTechMessage
    {
        public DialogModuleSelectedTechMessage(object sender, string appModule,
                                               string backgroundAppModule, string view,
                                               IIdentifiable<string> identifiable, string subModule = null)
            : base(sender, appModule, subModule)
        {
            BackgroundAppModule = backgroundAppModule;
            View = view;
            Identifiable = identifiable;
        }

        /// <summary>
        /// Shorter form for dialogs without an identifiable object. It chains to the full
        /// constructor, passing null for the identifiable and leaving subModule null.
        /// </summary>
        public DialogModuleSelectedTechMessage(object sender, string appModule,
                                               string backgroundAppModule, string view)
            : this(sender, appModule, backgroundAppModule, view, null)
        {
        }

        public string BackgroundAppModule { get; private set; }
        public string View { get; private set; }
        public IIdentifiable<string> Identifiable { get; set; }

        /// <summary>
        /// Null members concatenate as empty text, e.g. "BackgroundAppModule=; View=..." when
        /// unset. SubModule is not part of the output.
        /// </summary>
        public override string ToString()
        {
            return "BackgroundAppModule=" + BackgroundAppModule + "; View=" + View + "; AppModule=" + AppModule
                   + "; Identifiable=" + Identifiable + "; AdditionalInformation=" + AdditionalInformation;
        }
    }

    public class PortalModuleSelectedTechMessage : AppModuleSelectedTechMessage
    {
        public PortalModuleSelectedTechMessage(object sender, string appModule)
            : base(sender, appModule)
        {
        }
    }

    public class ProjectModuleSelectedTechMessage : AppModuleSelectedTechMessage
    {
        public ProjectModuleSelectedTechMessage(object sender, string appModule)
            : base(sender, appModule)
        {
        }
    }

    public class WizardModuleSelectedTechMessage : AppModuleSelectedTechMessage
    {
        public WizardModuleSelectedTechMessage(object sender, string appModule)
            : base(sender, appModule)
        {
        }
    }

    /// <summary>
    /// Carries the name of the last application module, as passed by the sender, and fixes it at
    /// construction.
    /// </summary>
    public class ApplicationClosingTechMessage : Cyravex.Messaging.Message
    {
        public ApplicationClosingTechMessage(object sender, string lastAppModule)
            : base(sender)
        {
            LastApplicationModule = lastAppModule;
        }

        public string LastApplicationModule { get; private set; }
    }
}
