/*
 * Admin dashboard actions that report purchase and sale totals from the controller's db context.
 * Two actions return monthly totals for one year as JSON, and one renders a filtered purchase list
 * through ViewBag. Every action first checks Session["UserName5"] and redirects to the admin login
 * when it is missing.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminHeadController : Controller
    {
        public ActionResult GetPurchasePaymentDetailsByYear(int? year)
        {
            if (Session["UserName5"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            // Groups by month number, so each month with receipts becomes one element; months
            // without rows are absent rather than zero.
            var purchase = db.VWOrderProductMasters.Where(x => x.Recieve_date.Value.Year== year)
                .GroupBy(x => x.Recieve_date.Value.Month)
                .Select(y => new { Amount = y.Sum(p=>p.Amount), month = y.Key}).ToList();


            return Json(purchase);
        }
        public ActionResult GetSalePaymentDetailsByYear(int? year)
        {
            if (Session["UserName5"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            var sale = db.Tbl_Order.Where(x => x.CompleteOrderDate.Value.Year == year)
                .GroupBy(x => x.CompleteOrderDate.Value.Month)
                .Select(y => new { Amount = y.Sum(x => x.ProductPrice * x.OrderQuantity), month = y.Key });

            var bulkSale= db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive==true && x.Status== "Delivered" && x.recieveDate.Value.Year == year)
                .GroupBy(x => x.recieveDate.Value.Month)
                .Select(y => new {Amount=y.Sum(x=>x.TotalPrice), month=y.Key});

            // Concat lets a month that has both order and bulk sales be regrouped and summed as
            // one entry; Amount*0.18 + Amount adds 18%, so 1000 becomes 1180.
            var sales = sale.Concat(bulkSale).GroupBy(y => y.month).Select(y => new { Amount = y.Sum(x => x.Amount) * 0.18 + y.Sum(x => x.Amount), month = y.Key });
            

            return Json(sales);
        }
        public ActionResult purchaseList(int? day, int? month, int? year)
        {
            if (Session["UserName5"] != null)
            {
                // Loads every matching row into memory; the date filters below then run in memory
                // on this list.
                var data = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.OrderBY== "Admin" && x.Status != "Pending").ToList();
                // Only one branch can match. If none does, such as month>0 with day=0,
                // ViewBag.data stays unset.
                if (year > 0 && month > 0 && day > 0)
                {
                    var byDay = data.Where(x => x.Recieve_date?.Day == day && x.Recieve_date?.Month == month && x.Recieve_date?.Year == year && x.IsActive == true).ToList();
                    ViewBag.data = byDay;
                }
                if (year > 0 && month > 0 && day == null)
                {
                    var byMonth = data.Where(x => x.Recieve_date?.Month == month && x.Recieve_date?.Year == year && x.IsActive == true).ToList();
                    ViewBag.data = byMonth;
                }
                // Whole-year mode needs month and day sent as 0, not omitted.
                if (year > 0 && month == 0 && day == 0)
                {
                    var byYear = data.Where(x => x.Recieve_date?.Year == year && x.IsActive == true).ToList();
                    ViewBag.data = byYear;
                }
                // With no filters given, the unfiltered list is shown.
                if(year == null && month == null && day == null)
                {
                    ViewBag.data=data;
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
