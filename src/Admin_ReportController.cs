/*
 * Serves the admin report pages and their spreadsheet downloads. Every action checks that
 * Session["UserName2"] is set and otherwise sends the user to Home/AdminLogin. The listing actions
 * load rows from database views through the shared db context, narrow them in memory by an
 * optional Year and Month, and pass the result to the view through ViewBag; PurchaseFilter returns
 * the same rows as JSON instead. Year and Month both above zero select one month, both zero or
 * both missing select everything, and any other mix leaves the filtered ViewBag entry unset.
 * ExportExcel and ExportExcelOfPurchase write an HTML table under an Excel content type straight
 * to the response, while Export builds a real .xlsx workbook with Spire.Xls and returns its bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.IO;
using System.Data;
using System.Globalization;
using CyveDex.Models;
using Spire.Xls;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CyveDex.Controllers
{
    public class Admin_ReportController : Controller
    {
        CultureInfo cult = new CultureInfo("hi-IN");
        /// <summary>
        /// One context instance per controller instance, shared by the actions below; Export opens
        /// its own context instead.
        /// </summary>
        MisaroEntities2 db = new MisaroEntities2();
        // GET: Admin_Report
        public ActionResult DashBoard()
        {
            // A non-null UserName2 session entry is the admin check used throughout; without it
            // the request is redirected to the AdminLogin action of the Home controller.
            if (Session["UserName2"] != null)
            {
                int AdminId = Convert.ToInt32(Session["AdminId"]);

                return View();


            }
            else
                return RedirectToAction("AdminLogin", "Home");
        }


        public ActionResult Product_Report(int? Year, int? Month)
        {
            if (Session["UserName2"] != null)
            {


                // Loads every active product whose orderBy is "Admin", newest cdate first, into
                // memory; the month filter below then runs over this list with LINQ to Objects.
                var lst = db.VWAvialProducts.Where(x => x.IsActive == true && x.orderBy == "Admin").OrderByDescending(x => x.cdate).ToList();



                // Lifted comparisons on int? are false for null, so this branch runs only when
                // both values are given and positive; every row reaching it needs a cdate because
                // .Value is read directly.
                if (Year > 0 && Month > 0)
                {
                    var data = lst.Where(x => x.IsActive == true && x.orderBy == "Admin" && x.cdate.Value.Year == Year && x.cdate.Value.Month == Month).ToList();

                    ViewBag.req = data;
                }
                // Both zero means no filter; one value set with the other zero or null matches
                // none of the three checks and leaves ViewBag.req unset.
                if (Year == 0 && Month == 0)
                {
                    ViewBag.req = lst;
                }
                // Covers the first visit, when the query string carries neither parameter.
                if (!Year.HasValue && !Month.HasValue)
                {

                    ViewBag.req = lst;
                }



                return View();
            }
            else
                return RedirectToAction("AdminLogin", "Home");
        }
        public ActionResult Purchase_Product_Report(int? Year, int? Month)
        {
            if (Session["UserName2"] != null)
            {
                int AdminId = Convert.ToInt32(Session["AdminId"]);

                // Purchase orders that are past the Pending and Process states and already carry a
                // non-empty invoice, newest Recieve_date first.
                var lst = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Status != "Pending" && x.Status != "Process" && x.Invoice != null && x.Invoice != "").OrderByDescending(x => x.Recieve_date).ToList();


                // The monthly branch also keeps only rows whose OrderBY is "Admin", a condition
                // the two unfiltered branches below do not apply.
                if (Year > 0 && Month > 0)
                {
                    var data = lst.Where(x => x.IsActive == true && x.OrderBY == "Admin" && x.Recieve_date.Value.Year == Year && x.Recieve_date.Value.Month == Month).ToList();

                    ViewBag.req = data;
                }
                if (Year == 0 && Month == 0)
                {
                    ViewBag.req = lst;
                }
                if (!Year.HasValue && !Month.HasValue)
                {

                    ViewBag.req = lst;
                }

                return View();


            }
            else
                return RedirectToAction("AdminLogin", "Home");
        }
        /// <summary>
        /// Same query and filter rules as Purchase_Product_Report, but each matched case returns
        /// the list as JSON with GET allowed, so a script can fetch it; only an unmatched Year and
        /// Month mix renders the view.
        /// </summary>
        public ActionResult PurchaseFilter(int? Year, int? Month)
        {
            if (Session["UserName2"] != null)
            {
                int AdminId = Convert.ToInt32(Session["AdminId"]);

                var lst = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Status != "Pending" && x.Status != "Process" && x.Invoice != null && x.Invoice != "").OrderByDescending(x => x.Recieve_date).ToList();


                if (Year > 0 && Month > 0)
                {
                    var data = lst.Where(x => x.IsActive == true && x.OrderBY == "Admin" && x.Recieve_date.Value.Year == Year && x.Recieve_date.Value.Month == Month).ToList();

                    ViewBag.req = data;
                    return Json(data,
    JsonRequestBehavior.AllowGet);
                }
                if (Year == 0 && Month == 0)
                {
                    ViewBag.req = lst;
                    return Json(lst,
    JsonRequestBehavior.AllowGet);
                }
                if (!Year.HasValue && !Month.HasValue)
                {

                    ViewBag.req = lst;
                    return Json(lst,
     JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return View();
                }

            }
            else
                return RedirectToAction("AdminLogin", "Home");
        }
        public ActionResult SaleProductReport(int? Year, int? Month)
        {
            
            // These three queries run before the session check, so they execute even for a request
            // that is then redirected.
            var Delivery = (from x in db.Tbl_DeliveryManMaster where x.IsActive == true select x).ToList();
            ViewBag.del = Delivery;
            // View_OrderList can hold several rows per OrderNo; the branches below reduce each
            // order to one row.
            List<View_OrderList> masterLst = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();
            var bulkLst = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && (x.Status == "Complete" || x.Status == "Delivered")).OrderByDescending(x => x.cDate).ToList();
            
            if (Session["UserName2"] != null)
            {
                if (Year > 0 && Month > 0)
                {
                    // Keeps Complete or Delivered orders of the chosen month, groups them by
                    // OrderNo and keeps the row with the highest OrderPk, so an order with rows 10
                    // and 12 appears once, as row 12.
                    var data = masterLst.Where(x => (x.OrderStatus == "Complete" || x.OrderStatus == "Delivered") && x.OrderDate.Value.Year == Year && x.OrderDate.Value.Month==Month).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();

                    ViewBag.PendingOrderList = data;

                    // Bulk invoices are narrowed by cDate month only; IsActive and the status
                    // condition were already applied by the query above.
                    var Bulk = bulkLst.Where(x=> x.cDate.Value.Year==Year && x.cDate.Value.Month==Month).ToList();
                    ViewBag.bulk = Bulk;


                }
                if(Year==0 && Month == 0)
                {
                    var data = masterLst.Where(x => x.OrderStatus == "Complete" || x.OrderStatus == "Delivered").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();

                    ViewBag.PendingOrderList = data;
                    ViewBag.bulk = bulkLst;

                }
                if(!Year.HasValue && !Month.HasValue)
                {
                    var data = masterLst.Where(x => x.OrderStatus == "Complete" || x.OrderStatus == "Delivered").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();

                    ViewBag.PendingOrderList = data;
                    ViewBag.bulk = bulkLst;
                }



                return View();
            }
            else
                return RedirectToAction("AdminLogin", "Home");
        }
        public ActionResult SaleReturnReport(int? Month, int? Year)
        {
            if (Session["UserName2"] != null)
            {
                int AdminId = Convert.ToInt32(Session["AdminId"]);
                // ViewBag.lst always receives the full active complaint list, newest first,
                // whatever Year and Month are.
                var lst = db.VWProductComplainMasters.Where(x => x.IsAsctive == true).OrderByDescending(x => x.ComplainDate).ToList();
                ViewBag.lst = lst;
                if(Year > 0 && Month > 0)
                {
                    // The monthly branch also restricts to complaints whose MasterType is "Admin";
                    // the Month, Year parameter order does not matter because MVC binds parameters
                    // by name.
                    var data = lst.Where(x => x.MasterType == "Admin" && (x.ComplainDate.Value.Month == Month && x.ComplainDate.Value.Year == Year)).ToList();
                    ViewBag.data = data;
                }
                if(Year == 0 && Month == 0)
                {
                    ViewBag.data = lst;
                }
                if(!Year.HasValue && !Month.HasValue)
                {
                    ViewBag.data = lst;
                }

                return View();
            }
            else
                return RedirectToAction("AdminLogin", "Home");
        }

        /// <summary>
        /// Writes the month's sales as an HTML table sent with an Excel MIME type, which Excel
        /// opens as a worksheet; Month and Year must both be given.
        /// </summary>
        public void ExportExcel(int? Day, int? Month, int? Year)
        {
            if (Session["UserName2"] == null)
            {
                // Passing false skips the thread abort that the one-argument Response.Redirect
                // raises, so the explicit return is what stops the export.
                Response.Redirect("/Home/AdminLogin", false);
                return;
            }
            if(Month != null && Year != null)
            {
                //To Export all completed Orders
                List<ExportToExcelOf_SaleRecord> lst = new List<ExportToExcelOf_SaleRecord>();
                // Completed orders are matched on CompleteOrderDate rather than OrderDate, and
                // each row becomes one record with Amount = ProductPrice * OrderQuantity, for
                // example 250 * 2 = 500.
                var data = db.View_OrderList.Where(x => (x.CompleteOrderDate.Value.Month == Month && x.CompleteOrderDate.Value.Year == Year)).ToList();
                
                foreach (var item in data)
                {
                    lst.Add(new ExportToExcelOf_SaleRecord { Invoice = item.Invoice, Date = item.CompleteOrderDate, Amount = Convert.ToDouble(item.ProductPrice * item.OrderQuantity), Tax = Convert.ToDouble(item.TaxPersent), Customer = item.Name, OrderNo = Convert.ToInt32(item.OrderNo), Is_Distributor = "No" });
                }

                //To Export All Bulk Orders
                var blk = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.recieveDate.Value.Month == Month && x.recieveDate.Value.Year == Year).ToList();
                foreach (var item in blk)
                {
                    // A bulk invoice without DistFk takes its customer from Name; one with a
                    // distributor takes it from distCustname and is flagged Is_Distributor "Yes".
                    if (item.DistFk == null)
                    {
                        lst.Add(new ExportToExcelOf_SaleRecord { Invoice = item.Invoice, Date = item.recieveDate, Amount = Convert.ToDouble(item.TotalPrice), Tax = Convert.ToDouble(item.percentage), Customer = item.Name, OrderNo = Convert.ToInt32(item.OrderNo), Is_Distributor = "No" });
                    }
                    else
                    {
                        lst.Add(new ExportToExcelOf_SaleRecord { Invoice = item.Invoice, Date = item.recieveDate, Amount = Convert.ToDouble(item.TotalPrice), Tax = Convert.ToDouble(item.percentage), Customer = item.distCustname, OrderNo = Convert.ToInt32(item.OrderNo), Is_Distributor = "Yes" });
                    }
                }
                // The anonymous type fixes the grid columns, since GridView generates one column
                // per property in this order; x.Date.Value needs every record to carry a date.
                var GroupedData = lst.Select(x => new { Date = x.Date.Value, x.OrderNo, x.Invoice, x.Amount, x.Tax, x.Customer, x.Is_Distributor });
                double CalculateTotalAmountOfSaleOrders = lst.Sum(x => x.Amount);

                //To calculate the tax amount ofv sale orders
                double CalculateTaxAmountOfSaleOrders = lst.Sum(x => (x.Amount * x.Tax) / 100);

                // The month name comes from the current thread culture, not from the cult field.
                string MonthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt32(Month));

                GridView GridView1 = new GridView();
                GridView1.DataSource = GroupedData.ToList();
                GridView1.DataBind();

                //To Cleat All of the content
                Response.ClearContent();
                // The heading table is written before the grid so Excel shows month, amount, tax
                // and grand total above the rows; the numbers use default double formatting.
                string ExportFirstRow = "<Table><tr><th colspan='11' rowspan='2' style='font-size:30px;text-align:center;font-weight:bold'>Total Sale Report Of - " + MonthName + "/" + Year + "</th></tr><tr></tr><tr><th colspan='11' style='font-size:20px;text-align:center;font-weight:bold'>Amount -" + CalculateTotalAmountOfSaleOrders + "</th></tr><tr><th colspan='11' style='font-size:20px;text-align:center;font-weight:bold'>Tax Amount - " + CalculateTaxAmountOfSaleOrders + "</th></tr><tr><th colspan='11' style='font-size:20px;text-align:center;font-weight:bold'>Grand Total - " + (CalculateTotalAmountOfSaleOrders + CalculateTaxAmountOfSaleOrders) + "</th></tr></Table>";
                // DateTime.Now is formatted with the current culture, so the suggested filename
                // contains its date and time separators.
                Response.AddHeader("content-disposition", "attachment; filename=" + "Sale_Report(" + DateTime.Now + ").xls");
                Response.ContentType = "application/vnd.ms-excel";
                StringWriter sw = new StringWriter();
                HtmlTextWriter htw = new HtmlTextWriter(sw);

                //Get the HTML for the control.
                GridView1.RenderControl(htw);
                //Write the HTML back to the browser.
                Response.Write(ExportFirstRow);
                Response.Write(sw.ToString());
                // Response.End flushes the output and ends the request, so nothing from the MVC
                // pipeline is appended after the sheet.
                Response.End();
            }
            else
            {
                // With Month or Year missing the method only sets ViewBag.res; a void action
                // renders no view, so the response stays empty.
                ViewBag.res = "Something Error ...";
            }
        }

        public void ExportExcelOfPurchase(int? Month, int? Year)
        {
            if (Session["UserName2"] == null)
            {
                Response.Redirect("/Home/AdminLogin", false);
                return;
            }
            // Loads all active invoiced purchase rows regardless of status, unlike the purchase
            // report pages; the month condition is then applied three times in memory.
            var data = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Invoice != null && x.Invoice != "").ToList();

            if (Month != null && Year != null)
            {
                // Nullable Sum skips null amounts; each row adds Amount * TaxOfOrder / 100, so
                // 1000 at 12 gives 120 and a heading total of 1120.
                var total = data.Where(x => x.Recieve_date.Value.Month == Month && x.Recieve_date.Value.Year == Year).Sum(x => x.Amount);
                var tax = data.Where(x => x.Recieve_date.Value.Month == Month && x.Recieve_date.Value.Year == Year).Sum(x => (x.Amount * x.TaxOfOrder) / 100);
                string MonthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt32(Month));
                var GroupedData = data.Where(x => x.Recieve_date.Value.Month == Month && x.Recieve_date.Value.Year == Year).ToList().Select(x => new
                {
                    OrderNo = x.SupOrderNo ?? 0,
                    Invoice = x.Invoice,
                    Amount = x.Amount ?? 0,
                    Tax = ((x.Amount * x.TaxOfOrder) / 100) ?? 0,
                    GrossTotal = Convert.ToDouble(x.Amount + (x.Amount * x.TaxOfOrder) / 100),
                    Date = Convert.ToDateTime(x.Recieve_date).ToShortDateString(),
                    Supplier = x.suppliername
                });

                GridView GridView1 = new GridView();
                GridView1.DataSource = GroupedData.ToList();
                GridView1.DataBind();
                //To Cleat All of the content
                Response.ClearContent();
                string ExportFirstRow = "<Table><tr><th colspan='11' rowspan='2' style='font-size:30px;text-align:center;font-weight:bold'>Purchase Report - " + MonthName + "/" + Year + "</th></tr><tr></tr><tr><th colspan='11' style='font-size:20px;text-align:center;font-weight:bold'>Amount -" + total + "</th></tr><tr><th colspan='11' style='font-size:20px;text-align:center;font-weight:bold'>Total Tax Paid - " + tax + "</th></tr><tr><th colspan='11' style='font-size:20px;text-align:center;font-weight:bold'>Total Amount With Tax Paid - " + (total + tax) + "</th></tr></Table>";
                Response.AddHeader("content-disposition", "attachment; filename=" + "Purchase_Report(" + DateTime.Now + ").xls");
                Response.ContentType = "application/vnd.ms-excel";
                StringWriter sw = new StringWriter();
                HtmlTextWriter htw = new HtmlTextWriter(sw);

                //Get the HTML for the control.
                GridView1.RenderControl(htw);
                //Write the HTML back to the browser.
                Response.Write(ExportFirstRow);
                Response.Write(sw.ToString());
                Response.End();

            }
            else
            {
                ViewBag.res = "Something Error ...";
            }
        }

        /// <summary>
        /// Builds a real .xlsx for the month's purchase rows with Spire.Xls, without the IsActive
        /// or invoice conditions that ExportExcelOfPurchase applies.
        /// </summary>
        public ActionResult Export(int? Month, int? Year)
        {
            if (Session["UserName2"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            // Uses its own context rather than the shared db field.
            MisaroEntities2 entities = new MisaroEntities2();
            DataTable dt = new DataTable("Grid");
            // The eight column names become the header row, and the values passed to Rows.Add must
            // follow this order.
            dt.Columns.AddRange(new DataColumn[8] { new DataColumn("Sr No"),
                                            new DataColumn("Order No"),
                                            new DataColumn("Invoice No"), new DataColumn("Amount"), new DataColumn("Tax Paid"), new DataColumn("Total Amount")
                , new DataColumn("Date"), new DataColumn("Supplier")});
           // The month and year condition runs in the database; ToList then loads the matching
           // rows before the loop.
           var lst = (from order in entities.VWOrderProductMasters.Where(x => x.Recieve_date.Value.Month == Month && x.Recieve_date.Value.Year == Year).ToList()
                         select order);
            // i numbers the rows from 1 for the Sr No column.
            int i = 1;
            foreach (var order in lst)
            {
                // Tax Paid and Total Amount follow the ExportExcelOfPurchase formulas, so 1000 at
                // 12 gives 120 and 1120.
                dt.Rows.Add(i, order.SupOrderNo, order.Invoice, order.Amount, ((order.Amount * order.TaxOfOrder) / 100), Convert.ToDouble(order.Amount + (order.Amount * order.TaxOfOrder) / 100), Convert.ToDateTime(order.Recieve_date).ToShortDateString(), order.suppliername);
                i++;
            }

            using (Workbook wb = new Workbook())
            {
                // The worksheet takes the DataTable's name, Grid.
                Worksheet sheet = wb.Worksheets.Add(dt.TableName);
                // true writes the column names as the first row, with the table placed from row 1,
                // column 1.
                sheet.InsertDataTable(dt, true, 1, 1);

                using (MemoryStream stream = new MemoryStream())
                {
                    // Version2013 saves in the Office Open XML format that matches the xlsx MIME
                    // type and the Grid.xlsx name; ToArray copies the bytes out before the stream
                    // and workbook are disposed.
                    wb.SaveToStream(stream, FileFormat.Version2013);

                    return File(stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "Grid.xlsx");
                }
            }
            
        }
    }
}
