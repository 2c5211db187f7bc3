// Stand-in for other Welririx products' components the module reads (CRM request types, correspondence setups) and the signed-in user (Welririx.Security).
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CRM
{
    /// <summary>A CRM service request type.</summary>
    public interface IServiceRequestType : IComponent
    {
        string RequestType { get; set; }
        int RequestTypeKey { get; set; }
    }

    /// <summary>A service request type, a row of table "ServiceRequestType"; LoadByID by RequestType.</summary>
    public class ServiceRequestType : BusinessComponent, IServiceRequestType
    {
        public ServiceRequestType() : base("ServiceRequestType")
        {
        }

        public string RequestType { get { return GetValue<string>("RequestType"); } set { SetValue("RequestType", value); } }
        public int RequestTypeKey { get { return Key; } set { Key = value; } }

        protected override string[] IDColumns { get { return new[] { "RequestType" }; } }
    }
}

namespace Welririx.Core.Correspondence
{
    /// <summary>A correspondence process setup (the letter a notice sends).</summary>
    public interface ICorrespondenceProcessSetup : IComponent
    {
        int CorrespondenceProcessSetupKey { get; set; }
        string Name { get; set; }
    }
}

namespace Welririx.Core.Notice
{
    /// <summary>A correspondence process setup, a row of table "CorrespondenceProcessSetup"; LoadByID by Name.</summary>
    public class CorrespondenceProcessSetup : BusinessComponent, Correspondence.ICorrespondenceProcessSetup
    {
        public CorrespondenceProcessSetup() : base("CorrespondenceProcessSetup")
        {
        }

        public int CorrespondenceProcessSetupKey { get { return Key; } set { Key = value; } }
        public string Name { get { return GetValue<string>("Name"); } set { SetValue("Name", value); } }

        protected override string[] IDColumns { get { return new[] { "Name" }; } }
    }
}

namespace Welririx.Security
{
    /// <summary>A signed-in user; it holds no licence, so every licence check stays in force.</summary>
    public class User : IUser
    {
        public User(string p_Name)
        {
            Name = p_Name;
        }

        public string Name { get; private set; }

        /// <summary>The connection to the in-memory database.</summary>
        public IDataProvider GetProvider()
        {
            return new MemoryProvider();
        }

        /// <summary>Always false: no licence is granted here.</summary>
        public bool HasLicense(string p_Product)
        {
            return false;
        }

        private sealed class MemoryProvider : IDataProvider
        {
        }
    }
}
