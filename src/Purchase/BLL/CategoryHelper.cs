/*
 * Serves the purchase_categories table to Web Forms pages. Reads run through DBHelper.Instance,
 * except the category list and the per-parent counts, which are handed to Helper.GetCache under
 * fixed keys. Writes go through parameterized inserts. The DataSet from GetCategory is the shared
 * source that GetTopCategory and GetSubCategory wrap in filtered DataViews, and BindCat1 and
 * BindCategory1 bind those views to drop-down lists. BindProduct chains two lists, loading the
 * second straight from the database by the first list's selected id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;

namespace Purchase.BLL
{
    public class CategoryHelper
    {
        /// <summary>
        /// Maps a field key to its display label. The key is lower-cased and trimmed first, so "
        /// Code " and "CODE" both match "code". An unknown key returns an empty string, and a null
        /// key throws on ToLower.
        /// </summary>
        public static string GetValue(string key)
        {
            key = key.ToLower().Trim();
            string s = "";
            switch (key)
            {
                case "catname":
                    s = "物料名称";
                    break;
                case "code":
                    s = "SAP料号";

                    break;
                case "piece":
                    s = "单位";

                    break;
                case "spec":
                    s = "规格型号";

                    break;
                case "price":
                    s = "价格";

                    break;

                case "currency":
                    s = "货币种类";

                    break;
                case "leadtime":
                    s = "LeadTime";

                    break;
                case "shipmethod":
                    s = "运输方式";

                    break;
                case "supplycode":
                    s = "V.Nr";

                    break;
                case "moq":
                    s = "moq";

                    break;

            }
            return s;
        }
        /// <summary>
        /// 绑定第一个类目
        /// </summary>
        public static void BindCat1(DropDownList ddl_cat1)
        {
            // The list is cleared first because AppendDataBoundItems may be set to true below;
            // without the clear, repeated binding would stack old items under the new ones.
            ddl_cat1.Items.Clear();
            var dt = GetTopCategory();
            //--如果只有1个 就不再在前面列头
            if (dt.Count == 1)
            {
                ddl_cat1.AppendDataBoundItems = false;
            }
            else
            {
                // AppendDataBoundItems must be true here, or DataBind would drop the prompt item
                // added on the next line. The prompt's empty value lets callers tell that nothing
                // was chosen.
                ddl_cat1.AppendDataBoundItems = true;
                ddl_cat1.Items.Add(new ListItem("==请选择一级分类==", ""));
            }

            ddl_cat1.DataSource = dt;
            ddl_cat1.DataTextField = "catname";
            ddl_cat1.DataValueField = "id";
            ddl_cat1.DataBind();
        }
        /// <summary>
        /// 从缓存得到产品类目的列表
        /// </summary>
        public static DataSet GetCategory()
        {
            // Only rows with iscat=1 are read, sorted by parentid and then pinyin, so every
            // filtered view below lists its rows in pinyin order. The result is cast with "as", so
            // a cached object that is not a DataSet comes back as null, and the callers' ds.Tables
            // then throws.
            string sql = @" select id,catname, parentid,pinyin from  purchase_categories  where  iscat=1 order by parentid asc, pinyin asc   ";
            return Helper.GetCache("categories", sql) as DataSet;
        }
        /// <summary>
        /// 获得顶级类目数据集
        /// </summary>
        public static DataView GetTopCategory()
        {
            var ds = GetCategory();

            // Each call builds a new DataView over the shared table, so the RowFilter set here
            // does not change the views other callers hold.
            DataView dataview = new DataView(ds.Tables[0]);

            // A parentid of 0 marks a top-level category.
            dataview.RowFilter = " parentid=0   ";
            return dataview;
        }

        /// <summary>
        /// 获得某一分类的子分类
        /// </summary>
        public static DataView GetSubCategory(int pid)
        {
            var ds = GetCategory();

            DataView dataview = new DataView(ds.Tables[0]);
            // pid is an int, so the filter is always a numeric comparison; for example, pid 12
            // gives "parentid=12".
            dataview.RowFilter = " parentid=" + pid;

            return dataview;
        }

        public static DataSet GetProductById(int id)
        {
            // Unlike GetCategory, this and GetProductByPId query the database directly, with no
            // cache, and return rows of every iscat value.
            string sql = @" select * from purchase_categories where id=" + id;

            return DBHelper.Instance.ExeDataSet(sql);
        }
        public static DataSet GetProductByPId(int id)
        {
            string sql = @" select * from purchase_categories where parentid=" + id;

            return DBHelper.Instance.ExeDataSet(sql);
        }
        public static DataSet GetProductCount()
        {
            // Counts rows per parentid across the whole table and caches the result under
            // "productcount". A parent with no children has no row in the result.
            string sql = @" select parentid, COUNT(*) count from purchase_categories group by parentid ";
            return Helper.GetCache("productcount", sql) as DataSet;
        }
        public static void BindCategory1(DropDownList ddl_category1)
        {

            // Unlike BindCat1, this neither clears the list nor adds a prompt item, and it leaves
            // AppendDataBoundItems as it was configured.
            var dt = CategoryHelper.GetTopCategory();


            ddl_category1.DataTextField = "catname";
            ddl_category1.DataValueField = "id";
            ddl_category1.DataSource = dt;
            ddl_category1.DataBind();
        }
        /// <summary>
        /// 根据1级分类绑定2级分类
        /// </summary>
        public static void BindProduct(DropDownList ddl_parent, DropDownList ddl_this)
        {

            // The list is cleared even when the parent has no selection, so stale children never
            // remain.
            ddl_this.Items.Clear();
            if (ddl_parent.SelectedItem != null)
            {
                // The parent's selected value must parse as an int. The empty-valued prompt item
                // from BindCat1 makes int.Parse throw.
                var dt = CategoryHelper.GetProductByPId(int.Parse(ddl_parent.SelectedItem.Value)).Tables[0].DefaultView;
                if (dt != null)
                {
                    ddl_this.DataTextField = "catname";
                    ddl_this.DataValueField = "id";

                    ddl_this.DataSource = dt;
                    ddl_this.DataBind();

                }
            }

        }
        /// <summary>
        /// 插入一个类目
        /// </summary>
        public static void InsertCategory(string catname, int parentid, int orderid, int depth, string uids, string usernames)
        {
            // Values are passed as SqlParameters, so a name containing quotes is stored exactly as
            // typed. The three overloads differ only in how many columns they fill; columns left
            // out take the table's defaults.
            string sql = @" insert into purchase_categories
       (catname,parentid,orderid,depth,uids,usernames)
values(@catname,@parentid,@orderid,@depth,@uids,@usernames)";

            SqlParameter[] ps = new SqlParameter[]{
            new SqlParameter("@catname",catname),
            new SqlParameter ("@parentid",parentid),
            new SqlParameter ("@orderid",orderid),
           new SqlParameter ("@depth",depth),
           new SqlParameter ("@uids",uids),
           new SqlParameter("@usernames",usernames)
            };

            DBHelper.Instance.ExeNonquery(sql, ps);

        }
        public static void InsertCategory(string catname, int parentid, int orderid, int depth)
        {
            string sql = @" insert into purchase_categories(catname,parentid,orderid,depth)
values(@catname,@parentid,@orderid,@depth)";

            SqlParameter[] ps = new SqlParameter[]{
            new SqlParameter("@catname",catname),
            new SqlParameter ("@parentid",parentid),
            new SqlParameter ("@orderid",orderid),
           new SqlParameter ("@depth",depth)
            };

            DBHelper.Instance.ExeNonquery(sql, ps);

        }

        public static void InsertCategory(string catname, int parentid, int orderid, int depth, string uids, string usernames, string code, string spec, string piece, float price, string storein, int minstorenum, string barcode)
        {
            // This overload fills the full material row: the category columns plus code, spec,
            // piece, price, storein, minstorenum and barcode.
            string sql = @" insert into purchase_categories(catname,parentid,orderid,depth,uids,usernames,code,spec,piece,price,storein,minstorenum,barcode)
values(@catname,@parentid,@orderid,@depth,@uids,@usernames,@code,@spec,@piece,@price,@storein,@minstorenum,@barcode)";

            SqlParameter[] ps = new SqlParameter[]{
            new SqlParameter("@catname",catname),
            new SqlParameter ("@parentid",parentid),
            new SqlParameter ("@orderid",orderid),
           new SqlParameter ("@depth",depth),
           new SqlParameter ("@uids",uids),
           new SqlParameter("@usernames",usernames),
           new SqlParameter("@code",code),
           new SqlParameter("@spec",spec),
           new SqlParameter("@piece",piece),
           new SqlParameter("@price",price),
           new SqlParameter("@storein",storein),
           new SqlParameter("@minstorenum",minstorenum),
           new SqlParameter("@barcode",barcode),
            };

            DBHelper.Instance.ExeNonquery(sql, ps);

        }
        /// <summary>
        /// 从属性的类目
        /// </summary>
        /// <param name="types">  0所有   1属性   2物料 </param>
        public static DataSet GetCategory(int types)
        {
            string sql = "";
            // A types value of 0 skips the filter; any other value is compared to the types
            // column. Both branches order by orderid.
            if (types == 0)
            {
                sql = @" select * from purchase_categories order by orderid asc ";
            }
            else
            {
                sql = @" select * from purchase_categories where types=" + types + " order by orderid asc ";
            }

            return DBHelper.Instance.ExeDataSet(sql);
        }
        /// <summary>
        /// 根据入库金额统计
        /// </summary>
        public static DataSet GetStoreInCategoryReport()
        {
            // The left join keeps categories that have no stock-in detail rows; for those, the
            // sums come back as DBNull, so readers must allow null totalprice and number. Grouping
            // on both id and catname gives one row per category.
            string sql = @"
select purchase_categories.id,purchase_categories.catname,
sum(totalprice) totalprice,
sum(number) number
from purchase_categories left join purchase_storeindetails on purchase_categories.id=purchase_storeindetails.catid
group by purchase_categories.catname,purchase_categories.id


";
            return DBHelper.Instance.ExeDataSet(sql);
        }

    }
}
