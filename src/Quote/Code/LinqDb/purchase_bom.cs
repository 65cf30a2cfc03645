// LINQ to SQL entities of DataClasses1DataContext (tables purchase_bom and purchase_bom_items).
namespace quote.Code.LinqDb
{
	using System.Data.Linq.Mapping;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.purchase_bom")]
	public partial class purchase_bom
	{
		/// <summary>
		/// SQL Server assigns the identity key, and AutoSync.OnInsert reads it back into id once
		/// SubmitChanges inserts the row, so a new entity's id is 0 until then. The setters raise
		/// no change notification, so the DataContext finds edits by comparing each entity with a
		/// copy of its loaded values.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, AutoSync=AutoSync.OnInsert, UpdateCheck=UpdateCheck.Never)]
		public int id { get { return _id; } set { _id = value; } }
		/// <summary>
		/// This field is named by Storage, so LINQ to SQL fills it directly when loading a row
		/// instead of going through the setter.
		/// </summary>
		private int _id;
		/// <summary>
		/// This column and every other one use UpdateCheck.Never, so updates and deletes find the
		/// row by id alone. Old values are not compared, and a concurrent edit is overwritten.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_guid", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string guid { get { return _guid; } set { _guid = value; } }
		private string _guid;
		/// <summary>
		/// NVarChar(200) holds at most 200 characters, and SQL Server rejects a longer value when
		/// the change is submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_appname", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string appname { get { return _appname; } set { _appname = value; } }
		private string _appname;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_appdept", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string appdept { get { return _appdept; } set { _appdept = value; } }
		private string _appdept;
		/// <summary>
		/// Nullable&lt;int&gt; mirrors a nullable Int column: a NULL loads as null, and null is
		/// written back as NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_appuid", DbType="Int", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<int> appuid { get { return _appuid; } set { _appuid = value; } }
		private System.Nullable<int> _appuid;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_productcode", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string productcode { get { return _productcode; } set { _productcode = value; } }
		private string _productcode;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_productname", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string productname { get { return _productname; } set { _productname = value; } }
		private string _productname;
		/// <summary>
		/// Decimal(18,2) keeps two decimal places, so SQL Server stores 1.256 as 1.26.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_revision", DbType="Decimal(18,2)", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<decimal> revision { get { return _revision; } set { _revision = value; } }
		private System.Nullable<decimal> _revision;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fm", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string fm { get { return _fm; } set { _fm = value; } }
		private string _fm;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_designname", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string designname { get { return _designname; } set { _designname = value; } }
		private string _designname;
		/// <summary>
		/// SQL DateTime has a narrower range than System.DateTime, so DateTime.MinValue cannot be
		/// stored, while null stores NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_designdate", DbType="DateTime", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<System.DateTime> designdate { get { return _designdate; } set { _designdate = value; } }
		private System.Nullable<System.DateTime> _designdate;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_catid", DbType="Int", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<int> catid { get { return _catid; } set { _catid = value; } }
		private System.Nullable<int> _catid;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_customercode", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string customercode { get { return _customercode; } set { _customercode = value; } }
		private string _customercode;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_customername", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string customername { get { return _customername; } set { _customername = value; } }
		private string _customername;
		/// <summary>
		/// NVarChar(MAX) has no 200-character limit, unlike most columns here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_spec", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		public string spec { get { return _spec; } set { _spec = value; } }
		private string _spec;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_note", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		public string note { get { return _note; } set { _note = value; } }
		private string _note;
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.purchase_bom_items")]
	public partial class purchase_bom_item
	{
		/// <summary>
		/// Uses the same identity mapping as purchase_bom.id, so the value is filled in from the
		/// database on insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true, AutoSync=AutoSync.OnInsert, UpdateCheck=UpdateCheck.Never)]
		public int id { get { return _id; } set { _id = value; } }
		private int _id;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_bomid", DbType="Int", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<int> bomid { get { return _bomid; } set { _bomid = value; } }
		private System.Nullable<int> _bomid;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_mcode", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string mcode { get { return _mcode; } set { _mcode = value; } }
		private string _mcode;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_mname", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string mname { get { return _mname; } set { _mname = value; } }
		private string _mname;
		/// <summary>
		/// An item's spec is limited to 200 characters, while purchase_bom.spec is NVarChar(MAX).
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_spec", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string spec { get { return _spec; } set { _spec = value; } }
		private string _spec;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_size", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string size { get { return _size; } set { _size = value; } }
		private string _size;
		/// <summary>
		/// Decimal(18,4) keeps four decimal places, unlike revision's two, so 2.34567 is stored as
		/// 2.3457.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_kg", DbType="Decimal(18,4)", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<decimal> kg { get { return _kg; } set { _kg = value; } }
		private System.Nullable<decimal> _kg;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_maker", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string maker { get { return _maker; } set { _maker = value; } }
		private string _maker;
		/// <summary>
		/// num has the same four-place scale as kg.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_num", DbType="Decimal(18,4)", UpdateCheck=UpdateCheck.Never)]
		public System.Nullable<decimal> num { get { return _num; } set { _num = value; } }
		private System.Nullable<decimal> _num;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_unit", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string unit { get { return _unit; } set { _unit = value; } }
		private string _unit;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cadcode", DbType="NVarChar(200)", UpdateCheck=UpdateCheck.Never)]
		public string cadcode { get { return _cadcode; } set { _cadcode = value; } }
		private string _cadcode;
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_note", DbType="NVarChar(MAX)", UpdateCheck=UpdateCheck.Never)]
		public string note { get { return _note; } set { _note = value; } }
		private string _note;
	}
}
