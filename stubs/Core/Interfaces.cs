// Stand-in for the Welririx platform's component contracts (Welririx.Core) and its user (Welririx.Security).
using System.Collections;

namespace Welririx.Core
{
    /// <summary>A business component: one record of its table.</summary>
    public interface IComponent
    {
        object PrimaryKey { get; set; }
        Result Clear();
        Result Load();
        Result LoadByKey();
        Result LoadByID();
        Result Add();
        Result Update();
        Result Delete();
        Result CopyFrom(IComponent p_Source);
        Result CopyFrom(IComponent p_Source, bool p_CopyKey);
        Result BeginTransaction();
        Result CommitTransaction();
        Result RollBackTransaction();
    }

    /// <summary>A component that can only be loaded.</summary>
    public interface IReadOnlyComponent
    {
        Result Load();
    }

    /// <summary>A collection of components, filtered with SetProperty before Load.</summary>
    public interface IComponentCollection : IComponent, IEnumerable
    {
        Result SetProperty(string p_Name, object p_Value);
        int Count { get; }
    }

    /// <summary>The local strings of the running module.</summary>
    public interface ILocalStrings
    {
        string LoadLocalString(string p_Id);
    }
}

namespace Welririx.Security
{
    /// <summary>The signed-in user.</summary>
    public interface IUser
    {
        string Name { get; }
        Welririx.Core.Data.IDataProvider GetProvider();
        bool HasLicense(string p_Product);
    }
}

namespace Welririx.Core.Data
{
    /// <summary>A connection to the database.</summary>
    public interface IDataProvider
    {
    }
}
