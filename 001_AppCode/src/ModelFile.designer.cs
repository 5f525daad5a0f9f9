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

[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.configuration")]
public partial class configuration
{
	
	private string _Conf_name;
	
	private string _conf_value;
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Conf_name", DbType="NVarChar(100)")]
	public string Conf_name
	{
		get
		{
			return this._Conf_name;
		}
		set
		{
			this._Conf_name = value;
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_conf_value", DbType="NVarChar(500)")]
	public string conf_value
	{
		get
		{
			return this._conf_value;
		}
		set
		{
			this._conf_value = value;
		}
	}
}

[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Customer_Master")]
public partial class Customer_Master
{
	
	private int _Cus_Code;
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Cus_Code", DbType="Int NOT NULL", IsPrimaryKey=true)]
	public int Cus_Code
	{
		get
		{
			return this._Cus_Code;
		}
		set
		{
			this._Cus_Code = value;
		}
	}
}

[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Product_Master")]
public partial class Product_Master
{
	
	private int _Prod_Code;
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Prod_Code", DbType="Int NOT NULL", IsPrimaryKey=true)]
	public int Prod_Code
	{
		get
		{
			return this._Prod_Code;
		}
		set
		{
			this._Prod_Code = value;
		}
	}
}

[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.company_master")]
public partial class company_master
{
	
	private int _cmp_id;
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cmp_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
	public int cmp_id
	{
		get
		{
			return this._cmp_id;
		}
		set
		{
			this._cmp_id = value;
		}
	}
}

[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.QryGetWebProduct")]
public partial class QryGetWebProduct
{
	
	private int _Prod_Code;
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Prod_Code", DbType="Int NOT NULL")]
	public int Prod_Code
	{
		get
		{
			return this._Prod_Code;
		}
		set
		{
			this._Prod_Code = value;
		}
	}
}
#pragma warning restore 1591
