#pragma warning disable 1591

using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;

[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="calleria")]
public partial class dbDataContext : System.Data.Linq.DataContext
{
	
	private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

	partial void OnCreated();

    public dbDataContext() :
            base(WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection), mappingSource)
    {
		OnCreated();
	}
    
	public dbDataContext(string connection) : 
			base(connection, mappingSource)
	{
		OnCreated();
	}
	
	public dbDataContext(System.Data.IDbConnection connection) : 
			base(connection, mappingSource)
	{
		OnCreated();
	}
	
	public dbDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
			base(connection, mappingSource)
	{
		OnCreated();
	}
	
	public dbDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
			base(connection, mappingSource)
	{
		OnCreated();
	}
	
	public System.Data.Linq.Table<Customer_Master> Customer_Masters
	{
		get
		{
			return this.GetTable<Customer_Master>();
		}
	}
	
	public System.Data.Linq.Table<Product_Master> Product_Masters
	{
		get
		{
			return this.GetTable<Product_Master>();
		}
	}
	
	public System.Data.Linq.Table<company_master> company_masters
	{
		get
		{
			return this.GetTable<company_master>();
		}
	}
	
	public System.Data.Linq.Table<QryGetWebProduct> QryGetWebProducts
	{
		get
		{
			return this.GetTable<QryGetWebProduct>();
		}
	}
	
	public System.Data.Linq.Table<configuration> configurations
	{
		get
		{
			return this.GetTable<configuration>();
		}
	}
}
#pragma warning restore 1591
