/*
 * Builds an HTML report that pairs stock-transfer documents with their counterpart documents and
 * flags those whose product lines or quantities differ. Page_Load opens one MySQL connection per
 * request, sets the labels for the chosen language, and restores the posted date dropdowns. On the
 * first load it fills the document-type and inventory dropdowns. The button handler reads the
 * chosen document type, inventories and date mode, and queries the matching documents. It uses a
 * staff-specific scratch table to find the linked documents and their summed detail lines, then
 * renders everything into one HTML string placed in lbTable.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MySql.Data.MySqlClient;
using System.Text;
using System.Globalization;
using POSMySQL.POSControl;
using ClsService;

/// <summary>
/// The page keeps no state between requests except ASP.NET view state and the Session values
/// written here. Every query runs on objConn, which is opened in Page_Load and closed in OnUnload.
/// </summary>
public class Reports_CompareTransferDocument : System.Web.UI.Page
{
    protected Label Label1;
    protected Label Label2;
    protected DropDownList ddListDocType;
    protected RadioButton rd1;
    protected Label Label3;
    protected DropDownList DdlProductlevel1;
    protected RadioButton rd2;
    protected Label Label4;
    protected DropDownList DdlProductlevel2;
    protected RadioButton rd3;
    protected Label Label5;
    protected Button bntOK;
    protected UpdatePanel updatePanelOK;
    protected UpdateProgress PageUpdateProgress;
    protected Label lbTable;
    protected UpdatePanel updateGrid;

    /// <summary>
    /// Replaced in Page_Load by the connection that objDB.EstablishConnection returns. Every query
    /// in this class goes through it, so it must be open before any data method runs.
    /// </summary>
    private MySqlConnection objConn = new MySqlConnection();
    private CDBUtil objDB = new CDBUtil();
    /// <summary>
    /// Supplies the property table whose first row holds the CurrencyFormat string used for the
    /// price columns.
    /// </summary>
    private PropertyService property = new PropertyService();
    public string script = "";
    public string optionsql = "";
    public DateTime tempDateS = new DateTime();
    public DateTime tempDateE = new DateTime();
    /// <summary>
    /// Collects one JavaScript statement per posted date field in IntsetDate, and is registered as
    /// a single startup script.
    /// </summary>
    public string scriptSetDate = "";
    private string CostTableProduct = "CostTableProductTmp";
    /// <summary>
    /// Background colour of the report's column header row.
    /// </summary>
    public string columnHeaderColor = "#507093";
    /// <summary>
    /// Background colour of the bold row that opens each inventory group.
    /// </summary>
    public string summaryColor = "#EBEBEB";

    /// <summary>
    /// Appended to the scratch table name CompareDocReport, so each staff ID gets its own table.
    /// Convert.ToInt32 turns a missing session value into 0, which gives CompareDocReport0.
    /// </summary>
    private int staffID;
    /// <summary>
    /// Filled from the posted month and year for the single-day and whole-month choices; the period
    /// choice does not assign them.
    /// </summary>
    private int selMonth;
    private int selYear;

    /// <summary>
    /// Runs on every request, postbacks included, so labels and date selections are rebuilt each
    /// time. The dropdowns are filled only on the first load because their items survive postbacks
    /// in view state.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Language 2 is the default; every other value gets the English labels.
        if (Session["LangID"] == null)
        {
            Session["LangID"] = 2;
        }
        try
        {
            // Replaces the field's initial connection object with the one objDB provides.
            objConn = objDB.EstablishConnection();
            int lang = Convert.ToInt32(Session["LangID"]);
            setTheme(lang);

            // Must run on postbacks too, or the client-side date dropdowns would come back at
            // their default positions after the report is built.
            IntsetDate();

            staffID = Convert.ToInt32(Session["StaffID"]);

            if (!IsPostBack)
            {
                // Offers only document types 3, 25, 46 and 47, the four types the query and render
                // code handle. Types 3 and 46 are one side of a transfer, and 25 and 47 point back
                // to them through DocumentIDRef.
                createDDListDocType(lang, "3,25,46,47");
                createDDListProductLevel();

                // Starts with the single-day mode chosen, so getCompareTransferData has a date
                // mode on the first click.
                this.rd1.Checked = true;
            }
        }
        catch (System.Exception ex)
        {
            // Any failure during load shows its message and stack trace in the report label
            // instead of the page failing.
            this.lbTable.Text = ex.Message + " : " + ex.StackTrace;
        }
    }

    /// <summary>
    /// Closes the shared connection after the page has rendered, but only if it is still open.
    /// </summary>
    protected override void OnUnload(EventArgs e)
    {
        base.OnUnload(e);
        if (objConn.State == ConnectionState.Open) objConn.Close();
    }
    /// <summary>
    /// Sets the static label texts and registers a script that calls populatedropdown for four date
    /// groups, passing '2' or '1' as the language code. The second group is given an empty day id,
    /// so it offers only month and year for the whole-month mode.
    /// </summary>
    protected void setTheme(int lang)
    {
        if (lang == 2)
        {
            this.Label2.Text = "เลือกประเภทเอกสาร :";
            this.Label3.Text = "คลัง :";
            this.Label4.Text = "ไปคลัง :";
            this.Label5.Text = "ถึง";
            this.bntOK.Text = "เรียกรายงาน";

            // Registered under the key script_ref_name1, so it is emitted once per request.
            // Page_Load calls this before IntsetDate, so this script is registered before the one
            // that sets the selected indexes.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "script_ref_name1", "populatedropdown('day1', 'month1', 'year1', '2');populatedropdown('', 'month2', 'year2', '2');populatedropdown('day3', 'month3', 'year3', '2');populatedropdown('day4', 'month4', 'year4', '2');", true);
        }
        else
        {
            this.Label2.Text = "Document Type :";
            this.Label3.Text = "From Inventory :";
            this.Label4.Text = "To Inventory :";
            this.Label5.Text = "To";
            this.bntOK.Text = "Create Report";

            ScriptManager.RegisterStartupScript(this, this.GetType(), "script_ref_name1", "populatedropdown('day1', 'month1', 'year1', '1');populatedropdown('', 'month2', 'year2', '1');populatedropdown('day3', 'month3', 'year3', '1');populatedropdown('day4', 'month4', 'year4', '1');", true);
        }
    }
    /// <summary>
    /// Builds the whole report as HTML and puts it into lbTable; any exception is shown there as
    /// message plus stack trace.
    /// </summary>
    protected void bntOK_Click(object sender, EventArgs e)
    {
        try
        {
            this.lbTable.Text = getCompareTransferData();
        }
        catch (System.Exception ex)
        {
            this.lbTable.Text = ex.Message + " : " + ex.StackTrace;
        }

    }

    #region<<defind control value function>>
    /// <summary>
    /// Binds the document-type dropdown to the types whose IDs are in the comma-separated id
    /// string, using names for the given language. The id text is placed directly inside the IN
    /// list, so it must be a valid comma-separated list of numbers.
    /// </summary>
    private void createDDListDocType(int lang, string id)
    {
        this.ddListDocType.DataSource = this.objDB.List("SELECT DISTINCT DocumentTypeID,DocumentTypeName FROM documenttype WHERE 1=1 AND LangID=" + lang + " AND DocumentTypeID IN(" + id + ")", objConn);
        this.ddListDocType.DataTextField = "DocumentTypeName";
        this.ddListDocType.DataValueField = "DocumentTypeID";
        this.ddListDocType.DataBind();
    }
    /// <summary>
    /// Fills both inventory dropdowns from the product levels with isinv = 1. Each gets an " All "
    /// item at index 0 with value -1, which the query builders read as "no filter on this side".
    /// </summary>
    private void createDDListProductLevel()
    {
        DdlProductlevel1.DataSource = this.objDB.List("SELECT * FROM productlevel WHERE 1=1 AND isinv=1", objConn);
        DdlProductlevel1.DataTextField = "ProductLevelName";
        DdlProductlevel1.DataValueField = "ProductLevelID";
        DdlProductlevel1.DataBind();
        // Inserted after DataBind, because binding replaces the item list and would drop an item
        // added earlier.
        DdlProductlevel1.Items.Insert(0, " All ");
        DdlProductlevel1.Items[0].Value = "-1";

        DdlProductlevel2.DataSource = this.objDB.List("SELECT * FROM productlevel WHERE 1=1 AND isinv=1", objConn);
        DdlProductlevel2.DataTextField = "ProductLevelName";
        DdlProductlevel2.DataValueField = "ProductLevelID";
        DdlProductlevel2.DataBind();
        DdlProductlevel2.Items.Insert(0, " All ");
        DdlProductlevel2.Items[0].Value = "-1";
    }
    #endregion


    #region << Date >>

    /// <summary>
    /// For each posted date field whose value parses as a 16-bit integer, stores the number in
    /// Session and adds a statement that moves the matching dropdown back to that choice. Fields
    /// that are missing or not numeric are skipped, so those dropdowns keep their default position.
    /// Any exception is swallowed, so a bad value never stops the page load.
    /// </summary>
    private void IntsetDate()
    {
        try
        {
            // Year dropdowns are positioned by calSetDate, which assumes the list places the
            // current year at index 8.
            if (Request.Form["year1"] != null && IsNumber(Request.Form["year1"]) == true)
            {
                Session["year1"] = ConvertNumber(Request.Form["year1"]);
                scriptSetDate = scriptSetDate + "byID('year1').selectedIndex = " + calSetDate(ConvertNumber(Session["year1"])) + " ; ";
            }

            if (Request.Form["month1"] != null && IsNumber(Request.Form["month1"]) == true)
            {
                Session["month1"] = ConvertNumber(Request.Form["month1"]);
                // Month lists start at January, so month 3 is index 2.
                scriptSetDate = scriptSetDate + "byID('month1').selectedIndex = " + (ConvertNumber(Session["month1"]) - 1) + "; ";
            }

            if (Request.Form["day1"] != null && IsNumber(Request.Form["day1"]) == true)
            {
                Session["day1"] = ConvertNumber(Request.Form["day1"]);
                // The day index is the day number itself, so day 5 is index 5 and day 1 is index
                // 1.
                scriptSetDate = scriptSetDate + "byID('day1').selectedIndex = " + ConvertNumber(Session["day1"]) + "; ";
            }

            if (Request.Form["year2"] != null && IsNumber(Request.Form["year2"]) == true)
            {
                Session["year2"] = ConvertNumber(Request.Form["year2"]);
                scriptSetDate = scriptSetDate + "byID('year2').selectedIndex = " + calSetDate(ConvertNumber(Session["year2"])) + " ; ";
            }

            if (Request.Form["month2"] != null && IsNumber(Request.Form["month2"]) == true)
            {
                Session["month2"] = ConvertNumber(Request.Form["month2"]);
                scriptSetDate = scriptSetDate + "byID('month2').selectedIndex = " + (ConvertNumber(Session["month2"]) - 1) + "; ";
            }

            if (Request.Form["year3"] != null && IsNumber(Request.Form["year3"]) == true)
            {
                Session["year3"] = ConvertNumber(Request.Form["year3"]);
                scriptSetDate = scriptSetDate + "byID('year3').selectedIndex = " + calSetDate(ConvertNumber(Session["year3"])) + " ; ";
            }

            if (Request.Form["month3"] != null && IsNumber(Request.Form["month3"]) == true)
            {
                Session["month3"] = ConvertNumber(Request.Form["month3"]);
                scriptSetDate = scriptSetDate + "byID('month3').selectedIndex = " + (ConvertNumber(Session["month3"]) - 1) + "; ";
            }

            if (Request.Form["day3"] != null && IsNumber(Request.Form["day3"]) == true)
            {
                Session["day3"] = ConvertNumber(Request.Form["day3"]);
                scriptSetDate = scriptSetDate + "byID('day3').selectedIndex = " + ConvertNumber(Session["day3"]) + "; ";
            }

            if (Request.Form["year4"] != null && IsNumber(Request.Form["year4"]) == true)
            {
                Session["year4"] = ConvertNumber(Request.Form["year4"]);
                scriptSetDate = scriptSetDate + "byID('year4').selectedIndex = " + calSetDate(ConvertNumber(Session["year4"])) + " ; ";
            }

            if (Request.Form["month4"] != null && IsNumber(Request.Form["month4"]) == true)
            {
                Session["month4"] = ConvertNumber(Request.Form["month4"]);
                scriptSetDate = scriptSetDate + "byID('month4').selectedIndex = " + (ConvertNumber(Session["month4"]) - 1) + "; ";
            }

            if (Request.Form["day4"] != null && IsNumber(Request.Form["day4"]) == true)
            {
                Session["day4"] = ConvertNumber(Request.Form["day4"]);
                scriptSetDate = scriptSetDate + "byID('day4').selectedIndex = " + ConvertNumber(Session["day4"]) + "; ";
            }


            // Registered even when no field was posted; the script is then empty.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "script_ref_name", scriptSetDate, true);
        }
        catch (Exception ex)
        { }
    }
    /// <summary>
    /// Returns true only when the value's text parses as an Int16. A null value throws on ToString
    /// and yields false, and text above 32767 overflows and yields false.
    /// </summary>
    public bool IsNumber(object TestValue)
    {
        try
        {
            Convert.ToInt16(TestValue.ToString());
            return true;
        }
        catch (Exception ex)
        {
            return false;
        }
    }
    /// <summary>
    /// Returns the Int16 value of the text, or 0 when it is null, not numeric or out of range, so
    /// callers cannot tell 0 apart from a failure.
    /// </summary>
    public int ConvertNumber(object TestValue)
    {
        int i = 0;
        try
        {
            i = Convert.ToInt16(TestValue.ToString());
            return i;
        }
        catch (Exception ex)
        {
            return i;
        }
    }
    /// <summary>
    /// Maps a year to its dropdown index with the current year at 8. The current year gives 8, one
    /// year earlier gives 7, and one year later gives 9.
    /// </summary>
    private int calSetDate(int year)
    {
        return 8 + (year - DateTime.Now.Year);
    }
    #endregion
    #region<<compare document transfer>>
    /// <summary>
    /// Reads the form selections, builds the date range, and fetches the group and document rows.
    /// It loads the counterpart documents and per-product detail sums through the staff scratch
    /// table, then hands all tables to createCompareTransferReport. The scratch table is dropped
    /// before returning on the normal path.
    /// </summary>
    protected string getCompareTransferData()
    {
        string docType = "";
        string fromInvID = "";
        string toInvID = "";
        string IDName = "date";
        string Sday = "";
        string Eday = "";
        int lang;
        lang = Convert.ToInt32(Session["LangID"]);

        #region<<reference document>>
        // The two inventory values mean different columns depending on the document type;
        // getGroupDataReport and getDataReport do that mapping.
        docType = ddListDocType.SelectedValue;
        fromInvID = DdlProductlevel1.SelectedValue;
        toInvID = DdlProductlevel2.SelectedValue;

        // Single-day mode: Sday becomes yyyy-MM-dd from the first date group. For example, year Y,
        // month 3 and day 7 give "Y-03-07". Eday stays empty because only equality is tested.
        if (this.rd1.Checked == true)
        {
            Sday = "" + ConvertNumber(Request.Form["year1"]) + '-' +
                  string.Format("{0:00}", Convert.ToInt16(Request.Form["month1"])) + '-' +
                  string.Format("{0:00}", Convert.ToInt16(Request.Form["day1"]));
            IDName = "date";

            selMonth = Convert.ToInt16(Request.Form["month1"]);
            selYear = Convert.ToInt16(Request.Form["year1"]);
        }
        else if (this.rd2.Checked == true)
        {
            // Whole-month mode. The day is passed as the string "01", so the numeric format does
            // not apply and the text is used as it is.
            Sday = "" + ConvertNumber(Request.Form["year2"]) + '-' +
                  string.Format("{0:00}", Convert.ToInt16(Request.Form["month2"])) + '-' +
                  string.Format("{0:00}", "01");
            // The last day comes from DateTime.DaysInMonth: month 2 of a leap year gives "-02-29",
            // and month 4 gives "-04-30".
            Eday = "" + ConvertNumber(Request.Form["year2"]) + '-' +
                  string.Format("{0:00}", Convert.ToInt16(Request.Form["month2"])) + '-' +
                  string.Format("{0:00}", DateTime.DaysInMonth(Convert.ToInt16(Request.Form["year2"]), Convert.ToInt16(Request.Form["month2"])));

            IDName = "month";

            selMonth = Convert.ToInt16(Request.Form["month2"]);
            selYear = Convert.ToInt16(Request.Form["year2"]);
        }
        else if (this.rd3.Checked == true)
        {
            // Period mode: the start comes from date group 3 and the end from date group 4, both
            // inclusive in the query.
            Sday = "" + ConvertNumber(Request.Form["year3"]) + '-' +
                  string.Format("{0:00}", Convert.ToInt16(Request.Form["month3"])) + '-' +
                  string.Format("{0:00}", Convert.ToInt16(Request.Form["day3"]));

            Eday = "" + ConvertNumber(Request.Form["year4"]) + '-' +
                  string.Format("{0:00}", Convert.ToInt16(Request.Form["month4"])) + '-' +
                  string.Format("{0:00}", Convert.ToInt16(Request.Form["day4"]));
            IDName = "period";
        }
        else
        {
            // If no mode is checked, the page shows an alert but still runs the queries, with
            // IDName "date" and an empty Sday.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "script_ref_name2", "alert('Please select date.')", true);
        }

        // Returns one row per distinct source/destination inventory pair. It does not filter on
        // DocumentStatus, so a pair may have no documents in rs2; the renderer skips such pairs.
        DataTable rsGroup = getGroupDataReport(docType, fromInvID, toInvID, IDName, Sday, Eday);
        // Returns the documents to report on, already ordered by date, inventory pair and document
        // number. The row order in each group comes from this ordering.
        DataTable rs2 = getDataReport(docType, fromInvID, toInvID, IDName, Sday, Eday);

        // Lookup table used only to turn inventory IDs into names in the report.
        DataTable rsProductLevel = this.objDB.List("SELECT * FROM productlevel WHERE 1=1 AND isinv=1", objConn);
        #endregion

        #region<<create doc ref report table>>
        DataTable rsRef = new DataTable();
        DataTable rsDetail = new DataTable();
        // Dropped before being created, so rows left over from an earlier run by the same staff ID
        // never mix with this one.
        string sqlDelete = "Drop Table If Exists CompareDocReport" + staffID.ToString();
        objDB.sqlExecute(sqlDelete, objConn);

        // Holds each document's own key and its reference key. This lets the counterpart query and
        // the detail query join against every listed document in one statement.
        string sqlCreate = "Create Table If Not Exists CompareDocReport" + staffID.ToString() + "(DocumentID int NOT NULL, ShopID int NOT NULL, DocumentTypeID int NOT NULL, DocumentIDRef int NOT NULL, DocIDRefShopID int NOT NULL)";
        objDB.sqlExecute(sqlCreate, objConn);

        StringBuilder builder = new StringBuilder();
        string sqlInsert;
        // Builds a single multi-row VALUES list, one tuple per document. For example, two rows
        // give "(10, 1, 3, 0, 0),(11, 1, 3, 0, 0)".
        for (int i = 0; i < rs2.Rows.Count; i++)
        {
            sqlInsert = "(" + rs2.Rows[i]["DocumentID"].ToString() + ", " + rs2.Rows[i]["ShopID"].ToString() + ", " + rs2.Rows[i]["DocumentTypeID"].ToString() + ", " + rs2.Rows[i]["DocumentIDRef"].ToString() + ", " + rs2.Rows[i]["DocIDRefShopID"].ToString() + ")";
            // The comma is left off after the last tuple so the VALUES list ends cleanly.
            if (i != rs2.Rows.Count - 1)
            {
                sqlInsert += ",";
            }
            builder.Append(sqlInsert);
        }
        sqlInsert = builder.ToString();
        // With no documents the list is empty and the INSERT is skipped.
        if (sqlInsert != "")
        {
            sqlInsert = "INSERT INTO CompareDocReport" + staffID.ToString() + "(DocumentID, ShopID, DocumentTypeID, DocumentIDRef, DocIDRefShopID) VALUES " + sqlInsert;
            this.objDB.sqlExecute(sqlInsert, objConn);
        }

        // When rs2 is empty, rsRef and rsDetail stay empty tables with no columns. The renderer
        // only writes a "No data." row in that case, so those columns are never read.
        if (rs2.Rows.Count > 0)
        {
            // For sending-side types 3 and 46, the counterparts are type 25 or 47 documents whose
            // DocumentIDRef and DocIDRefShopID point at a listed document. Cancelled statuses 0
            // and 99 are excluded.
            if (docType == "3" || docType == "46")
            {
                sqlInsert = "SELECT d.*, dt.DocumentTypeHeader, dt.DocumentTypeName FROM document d, CompareDocReport" + staffID.ToString() + " c, DocumentType dt WHERE d.DocumentTypeID IN (25,47) AND d.DocumentIDRef = c.DocumentID AND d.DocIDRefShopID = c.ShopID AND  d.ShopID = dt.ShopID AND d.DocumentTypeID = dt.DocumentTypeID AND dt.LangID = 2 AND d.DocumentStatus NOT IN (0,99) ";
                rsRef = this.objDB.List(sqlInsert, objConn);
            }
            else if (docType == "25" || docType == "47")
            {
                // For types 25 and 47, the counterparts are the type 3 or 46 documents that each
                // listed document's DocumentIDRef and DocIDRefShopID point to.
                sqlInsert = "SELECT d.*,dt.DocumentTypeHeader, dt.DocumentTypeName FROM Document d, CompareDocReport" + staffID.ToString() + " c, DocumentType dt WHERE d.DocumentTypeID IN (3, 46) AND d.DocumentID = c.DocumentIDRef AND d.ShopID = c.DocIDRefShopID AND  d.ShopID = dt.ShopID AND d.DocumentTypeID = dt.DocumentTypeID AND dt.LangID = 2 AND d.DocumentStatus NOT IN (0,99) ";
                rsRef = this.objDB.List(sqlInsert, objConn);
            }


            // The counterparts are added to the same scratch table, so the detail query below
            // returns lines for both sides of every pair.
            builder = new StringBuilder();
            for (int i = 0; i < rsRef.Rows.Count; i++)
            {
                sqlInsert = "(" + rsRef.Rows[i]["DocumentID"].ToString() + ", " + rsRef.Rows[i]["ShopID"].ToString() + ", " + rsRef.Rows[i]["DocumentTypeID"].ToString() + ", " + rsRef.Rows[i]["DocumentIDRef"].ToString() + ", " + rsRef.Rows[i]["DocIDRefShopID"].ToString() + ")";
                if (i != rsRef.Rows.Count - 1)
                {
                    sqlInsert += ",";
                }
                builder.Append(sqlInsert);
            }
            sqlInsert = builder.ToString();
            if (sqlInsert != "")
            {
                sqlInsert = "INSERT INTO CompareDocReport" + staffID.ToString() + "(DocumentID, ShopID, DocumentTypeID, DocumentIDRef, DocIDRefShopID) VALUES " + sqlInsert;
                this.objDB.sqlExecute(sqlInsert, objConn);
            }

            #region<< get sum doc detail >>
            // Sums quantity, net price and tax per document and product across both sides. A
            // product that appears on several lines of one document is compared as a single total.
            sqlInsert = "Select dd.DocumentID, dd.ShopID, dd.ProductID, Sum(dd.UnitSmallAmount) as UnitSmallAmount, Sum(dd.ProductNetPrice) as ProductNetPrice,  Sum(dd.ProductTax) as ProductTax From DocDetail dd, CompareDocReport" + staffID.ToString() + " c Where dd.DocumentID = c.DocumentID AND dd.ShopID = c.ShopID Group By dd.DocumentID, dd.ShopID, dd.ProductID Order By dd.ShopID, dd.DocumentID, dd.ProductID ";
            rsDetail = this.objDB.List(sqlInsert, objConn);
            #endregion
        }

        // Dropped again so the scratch table does not persist between reports. An exception thrown
        // earlier skips this drop, and the next run's leading drop removes the leftover table.
        sqlDelete = "Drop Table If Exists CompareDocReport" + staffID.ToString();
        objDB.sqlExecute(sqlDelete, objConn);
        #endregion

        return createCompareTransferReport(rs2, rsGroup, rsProductLevel, rsRef, rsDetail, docType, lang);
    }

    /// <summary>
    /// Builds the SQL for the distinct inventory pairs that the report groups by. For types 3 and
    /// 46 the source inventory is ProductLevelID and the destination is ToInvID; for 25 and 47 the
    /// source is FromInvID and the destination is ProductLevelID. Any other type adds no select
    /// list.
    /// </summary>
    private DataTable getGroupDataReport(string typeId, string fromInv, string toInv, string periodType, string StartDate, string Enddate)
    {
        string sql = "";

        if (typeId == "3" || typeId == "46")
        {
            sql += "SELECT DISTINCT ProductLevelID,ToInvID";
        }
        else if (typeId == "25" || typeId == "47")
        {
            sql += "SELECT DISTINCT FromInvID,ProductLevelID";
        }

        sql += " FROM document";
        sql += " WHERE 1=1";
        sql += " AND DocumentTypeID IN(" + typeId + ")";
        // The month and period modes both use an inclusive range on DocumentDate; the day mode
        // uses equality with Sday.
        if (periodType == "date")
        {
            sql += " AND DocumentDate = '" + StartDate + "'";
        }
        else if (periodType == "month")
        {
            sql += " AND DocumentDate >= '" + StartDate + "'";
            sql += " AND DocumentDate <= '" + Enddate + "'";
        }
        else if (periodType == "period")
        {
            sql += " AND DocumentDate >= '" + StartDate + "'";
            sql += " AND DocumentDate <= '" + Enddate + "'";
        }

        // The "from" dropdown filters the source column and the "to" dropdown filters the
        // destination column, and -1 skips that filter. For type 25, fromInv 4 becomes "FromInvID
        // = 4".
        if (typeId == "3" || typeId == "46")
        {
            if (fromInv != "-1")
            {
                sql += " AND ProductLevelID = " + fromInv;
            }
            if (toInv != "-1")
            {
                sql += " AND ToInvID = " + toInv;
            }
            sql += " ORDER BY ProductLevelID,ToInvID";
        }
        else if (typeId == "25" || typeId == "47")
        {
            if (fromInv != "-1")
            {
                sql += " AND FromInvID = " + fromInv;
            }
            if (toInv != "-1")
            {
                sql += " AND ProductLevelID = " + toInv;
            }
            sql += " ORDER BY FromInvID,ProductLevelID";
        }

        return this.objDB.List(sql, objConn);
    }
    /// <summary>
    /// Same type, date and inventory filters as getGroupDataReport, but it returns full document
    /// rows joined to their type header and name. It also keeps only documents whose status is not
    /// 0 or 99.
    /// </summary>
    private DataTable getDataReport(string typeId, string fromInv, string toInv, string periodType, string StartDate, string Enddate)
    {
        string sql = "";
        sql += "SELECT d.*,dt.*";

        sql += " FROM document AS d";
        // Type names and headers always come from the LangID 2 rows, whatever language the page
        // uses.
        sql += " JOIN documenttype AS dt ON(d.ShopID=dt.ShopID AND d.DocumentTypeID=dt.DocumentTypeID AND dt.LangID=2 AND d.DocumentStatus NOT IN (0,99))";
        sql += " WHERE 1=1";
        sql += " AND d.DocumentTypeID IN(" + typeId + ")";
        if (periodType == "date")
        {
            sql += " AND d.DocumentDate = '" + StartDate + "'";
        }
        else if (periodType == "month")
        {
            sql += " AND d.DocumentDate >= '" + StartDate + "'";
            sql += " AND d.DocumentDate <= '" + Enddate + "'";
        }
        else if (periodType == "period")
        {
            sql += " AND d.DocumentDate >= '" + StartDate + "'";
            sql += " AND d.DocumentDate <= '" + Enddate + "'";
        }

        // The ORDER BY starts with DocumentDate, so each group's documents appear by date and then
        // by document number.
        if (typeId == "3" || typeId == "46")
        {
            if (fromInv != "-1")
            {
                sql += " AND d.ProductLevelID = " + fromInv;
            }
            if (toInv != "-1")
            {
                sql += " AND d.ToInvID = " + toInv;
            }
            sql += " ORDER BY d.DocumentDate,d.ProductLevelID,d.ToInvID,dt.DocumentTypeHeader,d.DocumentMonth,d.DocumentYear,d.DocumentNumber";
        }
        else if (typeId == "25" || typeId == "47")
        {
            if (fromInv != "-1")
            {
                sql += " AND d.FromInvID = " + fromInv;
            }
            if (toInv != "-1")
            {
                sql += " AND d.ProductLevelID = " + toInv;
            }
            sql += " ORDER BY d.DocumentDate,d.FromInvID,d.ProductLevelID,dt.DocumentTypeHeader,d.DocumentMonth,d.DocumentYear,d.DocumentNumber";
        }

        return this.objDB.List(sql, objConn);
    }
    /// <summary>
    /// Writes a colour legend, then a table with one bold row per inventory pair and one row per
    /// document in it. Each row links to the document and its counterpart and compares their
    /// product lists. For types 46 and 47 it also shows both documents' totals. Rows default to
    /// black; #F1AD1B marks a missing counterpart and #DF0101 marks a product or quantity mismatch.
    /// </summary>
    private string createCompareTransferReport(DataTable rs, DataTable rsGroup, DataTable rsProductLevel, DataTable rsRef, DataTable rsDetail, string typeId, int lang)
    {
        string script = "";
        string noData = "No data.";
        string text = "";
        string refStr = "";
        string docStr = "";
        string tempStr = "";
        string viewStr = "";
        string textStyle = "";
        string tempID = "";
        string tempShopID = "";
        string tempInvID = "";
        int countSame = 0;
        // Seven columns in the base layout; types 46 and 47 add two price columns for nine. The
        // count sets the colspan of the no-data and group rows.
        int columnCount = 7;
        decimal sumD = 0;
        decimal sumR = 0;
        decimal sumTemp = 0;
        decimal numCompare = 0;
        decimal numCompareR = 0;
        bool flag = true;
        DataRow[] viewData = null;
        DataRow[] viewPName1 = null;
        DataRow[] viewPName2 = null;
        DataRow[] viewRef = null;
        DataRow[] viewDetailCheck = null;
        DataRow[] viewDetailRef = null;
        // Only the first row is read, for CurrencyFormat, when the price columns are written.
        DataTable rsProperty = property.getProperty(objDB, objConn);

        //------------- legend ---------------//
        script += "<div style='float:left;border:1px;background:#000000;width:15px;height:15px;'></div><div style='float:left;padding-right:15px;'><span>ปกติ</span></div>";
        // These colours match the textStyle values set for missing counterparts and mismatches
        // below.
        script += "<div style='float:left;border:1px;background:#F1AD1B;width:15px;height:15px;'></div><div style='float:left;padding-right:15px;'><span>ไม่มีเอกสารอ้างอิง</span></div>";
        script += "<div style='float:left;border:1px;background:#DF0101;width:15px;height:15px;'></div><div style='float:left;'><span>จำนวนสินค้าไม่ตรง</span></div>";

        #region<<header>>
        script += "<table class='text' cellspacing='0' align='Left' border='1' style='border-collapse:collapse;'>";
        script += "<tbody>";
        script += "<tr class='smallTdHeader' style='min-width:980px;color:White;background-color:" + columnHeaderColor + ";font-weight:bold;height: 40px;'>";
        if (lang == 2)
        {
            script += "<th align='center' style='min-width:150px;'>วัน เดือน ปี</th>";
            script += "<th align='center' style='min-width:200px;'>เลขที่เอกสาร</th>";
            // The document price column sits right after the document number, and the reference
            // price column right after the reference number.
            if (typeId == "46" || typeId == "47")
            {
                columnCount += 1;
                script += "<th align='center' style='min-width:150px;'>ราคาเอกสาร</th>";
            }
            script += "<th align='center' style='min-width:200px;'>เลขที่เอกสารอ้างอิง</th>";
            if (typeId == "46" || typeId == "47")
            {
                columnCount += 1;
                script += "<th align='center' style='min-width:150px;'>ราคาเอกสารอ้างอิง</th>";
            }
            script += "<th align='center' style='min-width:200px;'>เปรียบเทียบเอกสาร</th>";
            script += "<th align='center' style='min-width:350px;'>คำอธิบาย</th>";
            script += "<th align='center' style='min-width:100px;'>คลัง</th>";
            script += "<th align='center' style='min-width:100px;'>ไปยังคลัง</th>";
        }
        else
        {
            script += "<th align='center' style='min-width:150px;'>Date</th>";
            script += "<th align='center' style='min-width:200px;'>Document Number</th>";
            if (typeId == "46" || typeId == "47")
            {
                columnCount += 1;
                script += "<th align='center' style='min-width:150px;'>Document Price</th>";
            }
            script += "<th align='center' style='min-width:200px;'>Reference Number</th>";
            if (typeId == "46" || typeId == "47")
            {
                columnCount += 1;
                script += "<th align='center' style='min-width:150px;'>Reference Price</th>";
            }
            script += "<th align='center' style='min-width:200px;'>Compare Document</th>";
            script += "<th align='center' style='min-width:350px;'>Description</th>";
            script += "<th align='center' style='min-width:100px;'>From Inventory</th>";
            script += "<th align='center' style='min-width:100px;'>To Inventory</th>";
        }
        script += "</tr>";
        #endregion

        #region<<create table>>
        // Nothing matched, so one spanning "No data." row is written and the group tables are not
        // touched.
        if (rs.Rows.Count == 0)
        {
            script += "<tr style='min-width:980px;height: 23px;'>";
            script += "<td colspan='" + columnCount + "' align='center'>" + noData + "</td>";
            script += "</tr>";
        }
        else
        {
            // Groups are visited in the order getGroupDataReport returned them. Each group selects
            // its own documents from rs with a DataTable filter on the same two key columns.
            for (int g = 0; g < rsGroup.Rows.Count; g++)
            {
                if (typeId == "3" || typeId == "46")
                {
                    text = "ProductLevelID = " + rsGroup.Rows[g]["ProductLevelID"].ToString();
                    text += " AND ToInvID = " + rsGroup.Rows[g]["ToInvID"].ToString();
                }
                else if (typeId == "25" || typeId == "47")
                {
                    text = "FromInvID = " + rsGroup.Rows[g]["FromInvID"].ToString();
                    text += " AND ProductLevelID = " + rsGroup.Rows[g]["ProductLevelID"].ToString();
                }

                // Builds a DataTable.Select filter like "ProductLevelID = 2 AND ToInvID = 5" and
                // returns matches in rs's row order.
                viewData = rs.Select(text);
                refStr = "";
                // Pairs with no reportable documents, for example only cancelled ones, get no
                // header row at all.
                if (viewData.GetUpperBound(0) >= 0)
                {
                    // Names are looked up from the group's first document. The rest of the group
                    // shares the same pair, so viewPName1 and viewPName2 serve every row in it.
                    if (typeId == "3" || typeId == "46")
                    {
                        text = "ProductLevelID = " + viewData[0]["ProductLevelID"].ToString();
                        viewPName1 = rsProductLevel.Select(text);
                        text = "ProductLevelID = " + viewData[0]["ToInvID"].ToString();
                        viewPName2 = rsProductLevel.Select(text);
                    }
                    else if (typeId == "25" || typeId == "47")
                    {
                        text = "ProductLevelID = " + viewData[0]["FromInvID"].ToString();
                        viewPName1 = rsProductLevel.Select(text);
                        text = "ProductLevelID = " + viewData[0]["ProductLevelID"].ToString();
                        viewPName2 = rsProductLevel.Select(text);
                    }

                    // The group caption reads "source >>>> destination" only when both names are
                    // found; otherwise it is left blank.
                    if ((viewPName1.GetUpperBound(0) >= 0) && (viewPName2.GetUpperBound(0) >= 0))
                    {
                        refStr = viewPName1[0]["ProductLevelName"].ToString() + " >>>> " + viewPName2[0]["ProductLevelName"].ToString();
                    }

                    // The first of the row variables below is reset for each document, so no link
                    // text or colour carries over to the next row.
                    script += "<tr style='min-width:980px;height: 23px; background-color: " + summaryColor + ";font-weight: bold;'>";
                    script += "<td colspan='" + columnCount + "' align='left'>" + refStr + "</td>";
                    script += "</tr>";
                    for (int i = 0; i < viewData.Length; i++)
                    {
                        docStr = "";
                        tempStr = "";
                        refStr = "";
                        viewStr = "";
                        textStyle = "";
                        // Kept for the compare link, which always points at the listed document,
                        // not its counterpart.
                        tempID = viewData[i]["DocumentID"].ToString();
                        tempShopID = viewData[i]["ShopID"].ToString();
                        tempInvID = viewData[i]["ProductLevelID"].ToString();

                        // Sending side: the counterpart must reference this document and have
                        // FromInvID equal to this document's inventory.
                        if (typeId == "3" || typeId == "46")
                        {
                            text = "DocumentIDRef = " + viewData[i]["DocumentID"].ToString();
                            text += " AND DocIDRefShopID = " + viewData[i]["ShopID"].ToString();
                            text += " AND FromInvID = " + viewData[i]["ProductLevelID"].ToString();
                            viewRef = rsRef.Select(text);
                            // This document's summed detail lines, one per product.
                            text = "DocumentID = " + viewData[i]["DocumentID"].ToString() + " AND ShopID = " + viewData[i]["ShopID"].ToString();
                            viewDetailCheck = rsDetail.Select(text);

                            // Only the first matching counterpart is compared and linked.
                            if (viewRef.GetUpperBound(0) >= 0)
                            {
                                textStyle = "";
                                text = "DocumentID = " + viewRef[0]["DocumentID"].ToString() + " AND ShopID = " + viewRef[0]["ShopID"].ToString();
                                viewDetailRef = rsDetail.Select(text);

                                if ((viewDetailCheck.GetUpperBound(0) >= 0) && (viewDetailRef.GetUpperBound(0) >= 0))
                                {
                                    // When the counterpart has more products, only its products
                                    // are checked for presence in this document; quantities are
                                    // not compared here. With counterpart products 10, 11 and 12
                                    // and this document holding 10 and 11, refStr becomes
                                    // "&SelMaterialID=12".
                                    if (viewDetailRef.Length > viewDetailCheck.Length)
                                    {
                                        countSame = 0;
                                        // Each counterpart product is searched for in this
                                        // document, and the inner loop stops at the first match.
                                        for (int j = 0; j < viewDetailRef.Length; j++)
                                        {
                                            flag = false;
                                            for (int k = 0; k < viewDetailCheck.Length; k++)
                                            {
                                                if (viewDetailRef[j]["ProductID"].ToString() == viewDetailCheck[k]["ProductID"].ToString())
                                                {
                                                    flag = true;
                                                    break;
                                                }
                                            }
                                            if (flag == false)
                                            {
                                                textStyle = "color:#DF0101;";
                                                viewStr = "View";
                                                countSame += 1;
                                                if (countSame == 1)
                                                {
                                                    // The first flagged product starts the query
                                                    // parameter, and later ones are joined with "_".
                                                    // Flagging 11 and then 12 gives
                                                    // "&SelMaterialID=11_12".
                                                    refStr += "&SelMaterialID=";
                                                }
                                                else
                                                {
                                                    refStr += "_";
                                                }
                                                refStr += viewDetailRef[j]["ProductID"].ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // When this document has as many or more products, each of
                                        // its products is checked for presence and then for
                                        // quantity. The same product can be listed once for each
                                        // reason.
                                        countSame = 0;
                                        for (int j = 0; j < viewDetailCheck.Length; j++)
                                        {
                                            flag = false;
                                            for (int k = 0; k < viewDetailRef.Length; k++)
                                            {
                                                if (viewDetailCheck[j]["ProductID"].ToString() == viewDetailRef[k]["ProductID"].ToString())
                                                {
                                                    flag = true;
                                                    break;
                                                }
                                            }
                                            if (flag == false)
                                            {
                                                textStyle = "color:#DF0101;";
                                                viewStr = "View";
                                                countSame += 1;
                                                if (countSame == 1)
                                                {
                                                    refStr += "&SelMaterialID=";
                                                }
                                                else
                                                {
                                                    refStr += "_";
                                                }
                                                refStr += viewDetailCheck[j]["ProductID"].ToString();
                                            }

                                            // For a product found on both sides, the summed
                                            // UnitSmallAmount values are compared, and an empty
                                            // value counts as 0. Five units here against three on
                                            // the counterpart gives a difference of 2, so the
                                            // product is flagged.
                                            for (int k = 0; k < viewDetailRef.Length; k++)
                                            {
                                                if (viewDetailCheck[j]["ProductID"].ToString() == viewDetailRef[k]["ProductID"].ToString())
                                                {
                                                    if (viewDetailCheck[j]["UnitSmallAmount"].ToString() != "")
                                                    {
                                                        numCompare = Convert.ToDecimal(viewDetailCheck[j]["UnitSmallAmount"]);
                                                    }
                                                    else
                                                    {
                                                        numCompare = 0;
                                                    }
                                                    if (viewDetailRef[k]["UnitSmallAmount"].ToString() != "")
                                                    {
                                                        numCompareR = Convert.ToDecimal(viewDetailRef[k]["UnitSmallAmount"]);
                                                    }
                                                    else
                                                    {
                                                        numCompareR = 0;
                                                    }
                                                    // A difference in either direction flags the row;
                                                    // the sign is not used.
                                                    sumTemp = numCompare - numCompareR;
                                                    if (sumTemp != 0)
                                                    {
                                                        textStyle = "color:#DF0101;";
                                                        viewStr = "View";
                                                        countSame += 1;
                                                        if (countSame == 1)
                                                        {
                                                            refStr += "&SelMaterialID=";
                                                        }
                                                        else
                                                        {
                                                            refStr += "_";
                                                        }
                                                        refStr += viewDetailCheck[j]["ProductID"].ToString();
                                                    }

                                                    break;
                                                }
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    // A counterpart with no detail lines, or a document with none,
                                    // is treated as a mismatch.
                                    textStyle = "color:#DF0101;";
                                    viewStr = "View";
                                }

                                // Links to the counterpart's detail page and carries refStr, so
                                // that page receives the flagged product IDs.
                                tempStr += "<a href=\"javascript:newWindow = window.open('../Inventory/document_detail.aspx?MaterialID=0&SelMonth=0&SelYear=0&DocumentID=" + viewRef[0]["DocumentID"].ToString() + "&ShopID=" + viewRef[0]["ShopID"].ToString() + "&ProductLevelID=" + viewRef[0]["ProductLevelID"].ToString() + refStr + "', '', 'width=800,height=700,toolbar=0,location=0,directories=0,status=0,menuBar=0,scrollBars=1,resizable=1'); newWindow.focus();\">";
                                // The number is header, two-digit month, four-digit year, "/" and
                                // a six-digit number, with empty parts as 0. Month 3 and number 42
                                // give header + "03" + year + "/000042".
                                tempStr += viewRef[0]["DocumentTypeHeader"].ToString() +
                                string.Format("{0:00}", viewRef[0]["DocumentMonth"].ToString() == "" ? 0 : Convert.ToInt32(viewRef[0]["DocumentMonth"])) +
                                string.Format("{0:0000}", viewRef[0]["DocumentYear"].ToString() == "" ? 0 : Convert.ToInt32(viewRef[0]["DocumentYear"])) +
                                "/" + string.Format("{0:000000}", viewRef[0]["DocumentNumber"].ToString() == "" ? 0 : Convert.ToInt32(viewRef[0]["DocumentNumber"]));

                                tempStr += "</a>";
                                tempStr += "<br />(" + viewRef[0]["DocumentTypeName"].ToString() + ")";
                            }
                            else
                            {
                                // No counterpart found, so the row is marked with the
                                // missing-reference colour and the reference cell stays empty.
                                textStyle = "color:#F1AD1B;";
                            }
                        }
                        else if (typeId == "25" || typeId == "47")
                        {
                            // Receiving side: the counterpart is the document named by
                            // DocumentIDRef and DocIDRefShopID, and its inventory must equal this
                            // document's FromInvID.
                            text = "ProductLevelID = " + viewData[i]["FromInvID"].ToString();
                            text += " AND DocumentID = " + viewData[i]["DocumentIDRef"].ToString();
                            text += " AND ShopID = " + viewData[i]["DocIDRefShopID"].ToString();
                            viewRef = rsRef.Select(text);
                            // Detail lines are fetched by the reference key directly, so the
                            // comparison runs whether or not the counterpart passed the inventory
                            // match.
                            text = "DocumentID = " + viewData[i]["DocumentIDRef"].ToString() + " AND ShopID = " + viewData[i]["DocIDRefShopID"].ToString();
                            viewDetailRef = rsDetail.Select(text);
                            text = "DocumentID = " + viewData[i]["DocumentID"].ToString() + " AND ShopID = " + viewData[i]["ShopID"].ToString();
                            viewDetailCheck = rsDetail.Select(text);

                            // The comparison runs before the counterpart check below, so a missing
                            // counterpart later overrides the red style with the missing-reference
                            // colour.
                            if ((viewDetailCheck.GetUpperBound(0) >= 0) && (viewDetailRef.GetUpperBound(0) >= 0))
                            {
                                // When this document has more products, only its products are
                                // checked for presence in the referenced document.
                                if (viewDetailCheck.Length > viewDetailRef.Length)
                                {
                                    countSame = 0;
                                    for (int j = 0; j < viewDetailCheck.Length; j++)
                                    {
                                        flag = false;
                                        for (int k = 0; k < viewDetailRef.Length; k++)
                                        {
                                            if (viewDetailCheck[j]["ProductID"].ToString() == viewDetailRef[k]["ProductID"].ToString())
                                            {
                                                flag = true;
                                                break;
                                            }
                                        }
                                        if (flag == false)
                                        {
                                            textStyle = "color:#DF0101;";
                                            viewStr = "View";
                                            countSame += 1;
                                            if (countSame == 1)
                                            {
                                                refStr += "&SelMaterialID=";
                                            }
                                            else
                                            {
                                                refStr += "_";
                                            }
                                            refStr += viewDetailCheck[j]["ProductID"].ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    // Otherwise each referenced product is checked for presence
                                    // here and then for an equal summed quantity, as in the
                                    // sending-side branch.
                                    countSame = 0;
                                    for (int j = 0; j < viewDetailRef.Length; j++)
                                    {
                                        flag = false;
                                        for (int k = 0; k < viewDetailCheck.Length; k++)
                                        {
                                            if (viewDetailRef[j]["ProductID"].ToString() == viewDetailCheck[k]["ProductID"].ToString())
                                            {
                                                flag = true;
                                                break;
                                            }
                                        }
                                        if (flag == false)
                                        {
                                            textStyle = "color:#DF0101;";
                                            viewStr = "View";
                                            countSame += 1;
                                            if (countSame == 1)
                                            {
                                                refStr += "&SelMaterialID=";
                                            }
                                            else
                                            {
                                                refStr += "_";
                                            }
                                            refStr += viewDetailRef[j]["ProductID"].ToString();
                                        }

                                        // The referenced document's quantity is numCompare and
                                        // this one's is numCompareR; only a non-zero difference
                                        // matters.
                                        for (int k = 0; k < viewDetailCheck.Length; k++)
                                        {
                                            if (viewDetailRef[j]["ProductID"].ToString() == viewDetailCheck[k]["ProductID"].ToString())
                                            {
                                                if (viewDetailRef[j]["UnitSmallAmount"].ToString() != "")
                                                {
                                                    numCompare = Convert.ToDecimal(viewDetailRef[j]["UnitSmallAmount"]);
                                                }
                                                else
                                                {
                                                    numCompare = 0;
                                                }
                                                if (viewDetailCheck[k]["UnitSmallAmount"].ToString() != "")
                                                {
                                                    numCompareR = Convert.ToDecimal(viewDetailCheck[k]["UnitSmallAmount"]);
                                                }
                                                else
                                                {
                                                    numCompareR = 0;
                                                }
                                                sumTemp = numCompare - numCompareR;
                                                if (sumTemp != 0)
                                                {
                                                    textStyle = "color:#DF0101;";
                                                    viewStr = "View";
                                                    countSame += 1;
                                                    if (countSame == 1)
                                                    {
                                                        refStr += "&SelMaterialID=";
                                                    }
                                                    else
                                                    {
                                                        refStr += "_";
                                                    }
                                                    refStr += viewDetailRef[j]["ProductID"].ToString();
                                                }

                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Either side has no detail lines, so the row is flagged as a
                                // mismatch.
                                textStyle = "color:#DF0101;";
                                viewStr = "View";
                            }

                            // Unlike the sending-side branch, empty month, year or number values
                            // are passed straight to Convert.ToInt32 here.
                            if (viewRef.GetUpperBound(0) >= 0)
                            {
                                tempStr += "<a href=\"javascript:newWindow = window.open('../Inventory/document_detail.aspx?MaterialID=0&SelMonth=0&SelYear=0&DocumentID=" + viewRef[0]["DocumentID"].ToString() + "&ShopID=" + viewRef[0]["ShopID"].ToString() + "&ProductLevelID=" + viewRef[0]["ProductLevelID"].ToString() + refStr + "', '', 'width=800,height=700,toolbar=0,location=0,directories=0,status=0,menuBar=0,scrollBars=1,resizable=1'); newWindow.focus();\">";
                                tempStr += viewRef[0]["DocumentTypeHeader"].ToString() +
                                string.Format("{0:00}", Convert.ToInt32(viewRef[0]["DocumentMonth"])) +
                                string.Format("{0:0000}", Convert.ToInt32(viewRef[0]["DocumentYear"])) +
                                "/" + string.Format("{0:000000}", Convert.ToInt32(viewRef[0]["DocumentNumber"])) + "</a>";
                                tempStr += "<br />(" + viewRef[0]["DocumentTypeName"].ToString() + ")";
                            }
                            else
                            {
                                // The missing-reference colour replaces any red set by the
                                // comparison above, and the cell gets a non-breaking space.
                                textStyle = "color:#F1AD1B;";
                                tempStr = "&nbsp;";
                            }
                        }

                        // The listed document's own link also carries refStr, so both detail pages
                        // open with the same flagged products.
                        docStr = "<a href=\"javascript:newWindow = window.open('../Inventory/document_detail.aspx?MaterialID=0&SelMonth=0&SelYear=0&DocumentID=" + viewData[i]["DocumentID"].ToString() + "&ShopID=" + viewData[i]["ShopID"].ToString() + "&ProductLevelID=" + viewData[i]["ProductLevelID"].ToString() + refStr + "', '', 'width=800,height=700,toolbar=0,location=0,directories=0,status=0,menuBar=0,scrollBars=1,resizable=1'); newWindow.focus();\">";
                        docStr += viewData[i]["DocumentTypeHeader"].ToString() +
                        string.Format("{0:00}", Convert.ToInt32(viewData[i]["DocumentMonth"])) +
                        string.Format("{0:0000}", Convert.ToInt32(viewData[i]["DocumentYear"])) +
                        "/" + string.Format("{0:000000}", Convert.ToInt32(viewData[i]["DocumentNumber"])) + "</a>";
                        docStr += "<br />(" + viewData[i]["DocumentTypeName"].ToString() + ")";

                        // The "View" link appears only when the row was flagged red at some point.
                        // It opens compare_document_detail.aspx for the listed document with the
                        // flagged products.
                        if (viewStr != "")
                        {
                            viewStr = "<a href=\"javascript:newWindow = window.open('../Inventory/compare_document_detail.aspx?DocumentID=" + tempID + "&ShopID=" + tempShopID + "&ProductLevelID=" + tempInvID + refStr + "', '', 'width=800,height=700,toolbar=0,location=0,directories=0,status=0,menuBar=0,scrollBars=1,resizable=1'); newWindow.focus();\">" + viewStr + "</a>";
                        }

                        // textStyle colours the whole row's text, so one flagged product marks
                        // every cell of the row.
                        script += "<tr style='min-width:980px;height: 23px;" + textStyle + "'>";
                        // Dates use InvariantCulture with the full month name, so month names are
                        // in English whatever language is chosen.
                        script += "<td align='center'>" + Convert.ToDateTime(viewData[i]["DocumentDate"]).ToString("dd MMMM yyyy", CultureInfo.InvariantCulture) + "</td>";
                        script += "<td align='left'>" + docStr + "</td>";

                        // Types 46 and 47 add the two price cells, which keeps the row in step
                        // with the extra header columns.
                        if ((typeId == "46") || (typeId == "47"))
                        {
                            // For type 46, sumR totals this document and sumD totals the
                            // counterpart; sumD is 0 when no counterpart was found.
                            if (typeId == "46")
                            {
                                sumR = 0;
                                if (viewDetailCheck.GetUpperBound(0) >= 0)
                                {
                                    for (int j = 0; j < viewDetailCheck.Length; j++)
                                    {
                                        // Each line adds net price plus tax. Lines of 100 + 7 and
                                        // 50 + 3.5 give 160.5.
                                        sumR += Convert.ToDecimal(viewDetailCheck[j]["ProductNetPrice"]) + Convert.ToDecimal(viewDetailCheck[j]["ProductTax"]);
                                    }
                                }
                                else
                                {
                                    sumR = 0;
                                }

                                // Checks viewRef rather than viewDetailRef alone, because the
                                // sending-side branch leaves viewDetailRef as it was when no
                                // counterpart is found.
                                if (viewRef.GetUpperBound(0) >= 0)
                                {
                                    sumD = 0;
                                    if (viewDetailRef.GetUpperBound(0) >= 0)
                                    {
                                        for (int j = 0; j < viewDetailRef.Length; j++)
                                        {
                                            sumD += Convert.ToDecimal(viewDetailRef[j]["ProductNetPrice"]) + Convert.ToDecimal(viewDetailRef[j]["ProductTax"]);
                                        }
                                    }
                                    else
                                    {
                                        sumD = 0;
                                    }
                                }
                                else
                                {
                                    sumD = 0;
                                }

                            }
                            else if (typeId == "47")
                            {
                                // For type 47, sumD totals the referenced document's lines and
                                // sumR totals this document's lines. viewDetailRef is always set
                                // for this type, so no counterpart check is needed.
                                sumD = 0;
                                if (viewDetailRef.GetUpperBound(0) >= 0)
                                {
                                    for (int j = 0; j < viewDetailRef.Length; j++)
                                    {
                                        sumD += Convert.ToDecimal(viewDetailRef[j]["ProductNetPrice"]) + Convert.ToDecimal(viewDetailRef[j]["ProductTax"]);
                                    }
                                }
                                else
                                {
                                    sumD = 0;
                                }

                                sumR = 0;
                                if (viewDetailCheck.GetUpperBound(0) >= 0)
                                {
                                    for (int j = 0; j < viewDetailCheck.Length; j++)
                                    {
                                        sumR += Convert.ToDecimal(viewDetailCheck[j]["ProductNetPrice"]) + Convert.ToDecimal(viewDetailCheck[j]["ProductTax"]);
                                    }
                                }
                                else
                                {
                                    sumR = 0;
                                }
                            }

                            // The document price cell, formatted with the CurrencyFormat string
                            // from the property table's first row.
                            script += "<td align='right'>" + sumR.ToString(rsProperty.Rows[0]["CurrencyFormat"].ToString()) + "</td>";
                        }
                        script += "<td align='left'>" + tempStr + "</td>";

                        if ((typeId == "46") || (typeId == "47"))
                        {
                            script += "<td align='right'>" + sumD.ToString(rsProperty.Rows[0]["CurrencyFormat"].ToString()) + "</td>";
                        }

                        script += "<td align='center'>" + viewStr + "</td>";
                        // The remark is HTML-encoded, unlike the other cell values.
                        script += "<td align='left'>" + HttpUtility.HtmlEncode(viewData[i]["Remark"].ToString()) + "</td>";
                        // The inventory names come from the group lookup, so every row in a group
                        // shows the same pair; a missing name leaves the cell blank.
                        script += "<td align='center'>" + ((viewPName1.Length == 0) ? "" : viewPName1[0]["ProductLevelName"].ToString()) + "</td>";
                        script += "<td align='center'>" + ((viewPName2.Length == 0) ? "" : viewPName2[0]["ProductLevelName"].ToString()) + "</td>";
                        script += "</tr>";
                    }
                }
            }
        }
        #endregion

        // Always closed, whether rows or the no-data row were written, so the label always
        // receives a complete table.
        script += "</tbody>";
        script += "</table>";

        return script;
    }
    #endregion

}
