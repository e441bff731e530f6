/*
 * Three admin report actions check for a session entry, load rows through db, filter them in
 * memory by a year and an optional month, and pass the results to their views through ViewBag. The
 * purchase report reads received admin orders. The sales report reads completed or delivered
 * orders and bulk invoices, keeping one order row per order number. Without the session value,
 * each action redirects to the admin login action.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
namespace CyveDex.Controllers
{
    public partial class AdminHeadController : Controller
    {
        public ActionResult Purchase_Product_Report(int? Year, int? Month)
        {
            if (Session["UserName5"] != null)
            {
                // ToList runs the query once, so the year and month filters below work on this
                // in-memory list, which is sorted newest receipt first.
                var GetData = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.OrderBY == "Admin" && (x.Status == " Recieved" || x.Status == "Half Recieve")).OrderByDescending(x => x.Recieve_date).ToList();
                // With both filters set, for example Month=4, only rows received in month 4 of
                // that year are kept, and only with the " Recieved" status, so "Half Recieve" rows
                // drop out here.
                if (Year > 0 && Month > 0)
                {
                    var list = GetData.Where(x => x.IsActive == true && x.OrderBY == "Admin" && x.Status == " Recieved" && x.Recieve_date.Value.Year == Year && x.Recieve_date.Value.Month == Month).ToList();
                    ViewBag.req = list;
                }
                // A month of 0 means the whole year.
                if (Year > 0 && Month == 0)
                {
                    var list = GetData.Where(x => x.IsActive == true && x.OrderBY == "Admin" && x.Status == " Recieved" && x.Recieve_date.Value.Year == Year).ToList();
                    ViewBag.req = list;
                }
                // Only these three branches set ViewBag.req, so other combinations, such as a year
                // with a null month, leave it unset.
                if (Year == null && Month == null)
                {
                    ViewBag.req = GetData;
                }
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        public ActionResult Return_Product_Report(int? Year, int? Month)
        {
            if (Session["UserName5"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        public ActionResult SaleProductReport(int? Year, int? Month)
        {
            // The delivery man list is loaded before any filter and is passed to the view as it
            // is.
            ViewBag.del = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();
            var getorders = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();
            var GetbulkOrder = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && (x.Status == "Complete" || x.Status == "Delivered")).OrderByDescending(x => x.cDate).ToList();
            if (Session["UserName5"] != null)
            {
                if (Year > 0 && Month > 0)
                {
                   
                    // Grouping by OrderNo and taking the highest OrderPk keeps one row per order:
                    // rows with OrderPk 10 and 12 that share an OrderNo reduce to the row with 12.
                    var GetData = getorders.Where(x => (x.OrderStatus == "Complete" || x.OrderStatus == "Delivered") && x.OrderDate.Value.Year == Year && x.OrderDate.Value.Month == Month).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.PendingOrderList = GetData;
                    // Bulk invoices are filtered by the year and month of cDate, not OrderDate.
                    var list = GetbulkOrder.Where(x => x.cDate.Value.Year == Year && x.cDate.Value.Month == Month).ToList();
                    ViewBag.bulk = list;
                }
                if (Year > 0 && Month == 0)
                {
                    var GetData = getorders.Where(x => (x.OrderStatus == "Complete" || x.OrderStatus == "Delivered") && x.OrderDate.Value.Year == Year).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.PendingOrderList = GetData;
                    ViewBag.bulk = GetbulkOrder.Where(x => x.cDate.Value.Year == Year).ToList();
                }
                // With no filter, all completed or delivered orders and the whole bulk list are
                // shown.
                if (Year == null && Month == null)
                {
                    var GetData = getorders.Where(x => x.OrderStatus == "Complete" || x.OrderStatus == "Delivered").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.PendingOrderList = GetData;
                    ViewBag.bulk = GetbulkOrder;
                }
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
    }
}
