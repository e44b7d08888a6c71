/*
 * Drives the transfer-document comparison page over HTTP and checks its dropdowns, report rows,
 * colours and totals against seeded documents. Each report test calls Report, which first GETs the
 * page to collect its hidden form fields. It then posts them back with the chosen document type,
 * date radio, dates and inventories. Row cuts one document's row out of the returned label.
 * AssertRed checks a row's red style and the product ids in its View link.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// Opens and posts the running report page as a browser does, over the documents of seed.sql.
public class CompareTransferDocumentTests
{
    /// <summary>
    /// The page must already be served at this address, because nothing here starts it.
    /// </summary>
    private const string PageUrl = "http://127.0.0.1:8388/CompareTransferDocument.aspx";
    private const string Orange = "color:#F1AD1B;";
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets its own client and
    /// cookie jar.
    /// </summary>
    private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

    [Fact]
    public async Task PageOpensWithItsListsFilled()
    {
        string page = await client.GetStringAsync(PageUrl);

        // The four document types must appear in this order, with anything allowed between them
        // through (?s) and .*.
        Assert.Matches("(?s)id=\"ddListDocType\">\\s*<option value=\"3\">.*<option value=\"25\">.*<option value=\"46\">.*<option value=\"47\">", page);
        foreach (string list in new[] { "DdlProductlevel1", "DdlProductlevel2" })
        {
            // The lazy group stops at the first closing select after this list's id, so each list
            // is checked on its own options.
            string options = Regex.Match(page, "(?s)id=\"" + list + "\">(.*?)</select>").Groups[1].Value;
            // The All entry with value -1 must come first, and -1 is also Report's default for
            // both inventories.
            Assert.Matches("^\\s*<option value=\"-1\"> All </option>", options);
            Assert.Contains("<option value=\"901\">Main Store</option>", options);
            Assert.DoesNotContain("Office", options);
        }
        Assert.Contains("populatedropdown('day1', 'month1', 'year1', '2')", page);
    }

    [Fact]
    public async Task CreateReportShowsTheTransfersOfTheChosenDayWithTheirReceipts()
    {
        // Document type 3 on 5 March 2001, picked through radio rd1 and the day1, month1 and year1
        // fields.
        string report = await Report("3", "rd1", OnDay(5));

        Assert.Contains("Main Store >>>> Kitchen", report);
        Assert.Contains(">TO032001/000001</a>", Row(report, 9001));
        Assert.Contains(">TI032001/000101</a>", Row(report, 9001));
        Assert.DoesNotContain("color:", Row(report, 9001));
        // The remark must arrive HTML-encoded, so any markup in it shows as text.
        Assert.Contains("<td align='left'>matches its receipt, &lt;b&gt;fragile&lt;/b&gt; &amp; dry</td>", Row(report, 9001));
        // Document 9007 lies outside March, as the month test shows, so a March day leaves it out.
        Assert.Null(Row(report, 9007));
    }

    [Fact]
    public async Task TransferIsColouredByWhatItsReceiptLacksOrAdds()
    {
        string report = await Report("3", "rd1", OnDay(5));

        Assert.Contains(Orange, Row(report, 9002));
        // The product id passed to AssertRed must match the SelMaterialID in the row's View link
        // exactly, here 1 and later 3.
        AssertRed(Row(report, 9003), "1");
        AssertRed(Row(report, 9004), "1");
        AssertRed(Row(report, 9005), "3");
    }

    [Fact]
    public async Task ReceiptFindsItsTransferBack()
    {
        // Type 25 lists receipts, and each receipt row carries the link to its transfer.
        string report = await Report("25", "rd1", OnDay(5));

        Assert.Contains(">TO032001/000001</a>", Row(report, 9101));
        Assert.DoesNotContain("color:", Row(report, 9101));
        AssertRed(Row(report, 9103), "1");
        AssertRed(Row(report, 9105), "3");
        Assert.Contains(Orange, Row(report, 9106));
        Assert.Null(Row(report, 9102));
    }

    [Fact]
    public async Task PricedDocumentsShowBothTotalsInTheCurrencyFormat()
    {
        // Without (?s) the dot stops at newlines, so both totals must sit on one line, and types
        // 46 and 47 show them in opposite order.
        Assert.Matches("1,605\\.00</td>.*1,070\\.00</td>", Row(await Report("46", "rd1", OnDay(6)), 9201));
        Assert.Matches("1,070\\.00</td>.*1,605\\.00</td>", Row(await Report("47", "rd1", OnDay(6)), 9301));
    }

    [Fact]
    public async Task MonthAndPeriodSelectTheirRanges()
    {
        string month = await Report("3", "rd2", new Dictionary<string, string> { ["month2"] = "3", ["year2"] = "2001" });
        Assert.NotNull(Row(month, 9001));
        Assert.Null(Row(month, 9007));

        // With rd3 the period runs from the day3 fields to the day4 fields, 6 March to 30 April
        // 2001, which drops 9001 of 5 March.
        string period = await Report("3", "rd3", new Dictionary<string, string>
        {
            ["day3"] = "6", ["month3"] = "3", ["year3"] = "2001", ["day4"] = "30", ["month4"] = "4", ["year4"] = "2001"
        });
        Assert.NotNull(Row(period, 9007));
        Assert.Null(Row(period, 9001));
    }

    [Fact]
    public async Task InventoryFiltersNarrowTheGroups()
    {
        // Choosing 903 as the target inventory keeps only the group going to Bar.
        string toBar = await Report("3", "rd1", OnDay(5), toInv: "903");
        Assert.Contains("Main Store >>>> Bar", toBar);
        Assert.NotNull(Row(toBar, 9004));
        Assert.DoesNotContain("Kitchen", toBar);

        // With 902 as the source inventory, the same day yields no rows.
        Assert.Contains("No data.", await Report("3", "rd1", OnDay(5), fromInv: "902"));
    }

    [Fact]
    public async Task DayWithoutDocumentsSaysNoData()
    {
        Assert.Contains("No data.", await Report("3", "rd1", OnDay(1)));
    }

    private static Dictionary<string, string> OnDay(int day)
    {
        return new Dictionary<string, string> { ["day1"] = day.ToString(), ["month1"] = "3", ["year1"] = "2001" };
    }

    // Opens the page, then posts it back with the choices and Create Report; returns what the report label holds.
    private async Task<string> Report(string docType, string dateRadio, Dictionary<string, string> dates, string fromInv = "-1", string toInv = "-1")
    {
        string page = await client.GetStringAsync(PageUrl);
        // The regex expects name, id and value in that attribute order. Values are HTML-decoded
        // because the page encodes fields such as the view state, and the post must send their raw
        // text.
        Dictionary<string, string> form = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        form["ddListDocType"] = docType;
        form["DdlProductlevel1"] = fromInv;
        form["DdlProductlevel2"] = toInv;
        form["date"] = dateRadio;
        // The button's name and shown value are posted so the server handles the postback as a
        // click on Create Report.
        form["bntOK"] = Regex.Match(page, "name=\"bntOK\" value=\"([^\"]*)\"").Groups[1].Value;
        foreach (KeyValuePair<string, string> date in dates)
        {
            // The indexer overwrites a same-named field instead of throwing, as Add would.
            form[date.Key] = date.Value;
        }

        HttpResponseMessage response = await client.PostAsync(PageUrl, new FormUrlEncodedContent(form));
        string html = await response.Content.ReadAsStringAsync();
        int start = html.IndexOf("<span id=\"lbTable\">");
        // The slice runs from the label's opening tag to the next aspNetHidden div. If the label
        // is missing, start is -1 and IndexOf throws, which fails the test.
        return html.Substring(start, html.IndexOf("<div class=\"aspNetHidden\">", start) - start);
    }

    // The report row of a document: the row whose first link opens that document.
    private static string Row(string report, int documentId)
    {
        // Splitting on "<tr" gives one piece per row. Only the first DocumentID in each piece is
        // compared, as a whole number, so 9001 does not match 90011. Null comes back when no row
        // matches.
        return report.Split("<tr").FirstOrDefault(row => Regex.Match(row, "DocumentID=(\\d+)").Groups[1].Value == documentId.ToString());
    }

    private static void AssertRed(string row, string productIds)
    {
        Assert.Contains("color:#DF0101;", row);
        // The quote after productIds stops a longer id list from matching.
        Assert.Matches("compare_document_detail\\.aspx\\?[^']*&SelMaterialID=" + productIds + "'[^>]*>View</a>", row);
    }
}
