// Stand-in for the Welririx formula events (Welririx.Core): business events and their formula handlers, stored in the Database.
using System.Collections;
using Welririx.Core.Business;

namespace Welririx.Core
{
    /// <summary>A business event that formulas (handlers) attach to.</summary>
    public interface IWelririxEvent : IComponent
    {
        string ProductFamilyName { get; set; }
        string BusinessObjectName { get; set; }
        string Name { get; set; }
        /// <summary>The event's handlers, loaded with the event.</summary>
        IEventHandlerCollection AssociatedEvents { get; }
    }

    /// <summary>The handlers of an event.</summary>
    public interface IEventHandlerCollection : IEnumerable, IReadOnlyComponent
    {
    }

    /// <summary>A formula: a handler of a business event.</summary>
    public interface IEventHandler : IComponent
    {
        /// <summary>The handler's key (its PrimaryKey).</summary>
        int HandlerKey { get; set; }
        string HandlerDisplayName { get; set; }
        string ProductFamilyName { get; set; }
        string BusinessObjectName { get; set; }
        string EventName { get; set; }
        string MethodName { get; set; }
        string Code { get; set; }
    }

    /// <summary>A business event, identified by family, business object and name; Load loads it and its handlers.</summary>
    public class WelririxEvent : BusinessComponent, IWelririxEvent
    {
        private readonly WelririxEventHandlerCollection m_Handlers = new WelririxEventHandlerCollection();

        public WelririxEvent() : base("WelririxEvent")
        {
        }

        public string ProductFamilyName { get { return GetValue<string>("ProductFamilyName"); } set { SetValue("ProductFamilyName", value); } }
        public string BusinessObjectName { get { return GetValue<string>("BusinessObjectName"); } set { SetValue("BusinessObjectName", value); } }
        public string Name { get { return GetValue<string>("Name"); } set { SetValue("Name", value); } }
        public IEventHandlerCollection AssociatedEvents { get { return m_Handlers; } }

        protected override string[] IDColumns { get { return new[] { "ProductFamilyName", "BusinessObjectName", "Name" }; } }

        /// <summary>Loads the event by its identity (NoDataFound when it has no record) and the handlers attached to it.</summary>
        public override Result Load()
        {
            Result l_Result = LoadByID();
            m_Handlers.Clear();
            m_Handlers.CurrentUser = CurrentUser;
            m_Handlers.SetProperty("ProductFamilyName", ProductFamilyName);
            m_Handlers.SetProperty("BusinessObjectName", BusinessObjectName);
            m_Handlers.SetProperty("EventName", Name);
            return l_Result + m_Handlers.Load();
        }
    }

    /// <summary>A formula handler of an event (moniker "Welririx.Core.EventHandler"), a row of table "EventHandler".</summary>
    public class WelririxEventHandler : BusinessComponent, IEventHandler
    {
        public WelririxEventHandler() : base("EventHandler")
        {
        }

        public int HandlerKey { get { return Key; } set { Key = value; } }
        public string HandlerDisplayName { get { return GetValue<string>("HandlerDisplayName"); } set { SetValue("HandlerDisplayName", value); } }
        public string ProductFamilyName { get { return GetValue<string>("ProductFamilyName"); } set { SetValue("ProductFamilyName", value); } }
        public string BusinessObjectName { get { return GetValue<string>("BusinessObjectName"); } set { SetValue("BusinessObjectName", value); } }
        public string EventName { get { return GetValue<string>("EventName"); } set { SetValue("EventName", value); } }
        public string MethodName { get { return GetValue<string>("MethodName"); } set { SetValue("MethodName", value); } }
        public string Code { get { return GetValue<string>("Code"); } set { SetValue("Code", value); } }
    }

    /// <summary>Handlers, filtered by ProductFamilyName, BusinessObjectName and EventName.</summary>
    public class WelririxEventHandlerCollection : BusinessCollection<WelririxEventHandler>, IEventHandlerCollection
    {
        public WelririxEventHandlerCollection() : base("EventHandler")
        {
        }
    }
}
