/*
 * Computes finance figures for an admin dashboard and its charts from the shared database context.
 * Each action first checks for a logged-in admin in the session and redirects to the admin login
 * when it is missing. DashBoard puts purchase and sales totals into ViewBag, while the other
 * actions return JSON: per-month purchase or sales amounts, or one tax total for a given year.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class Admin_FinanceController : Controller
    {
        /// <summary>
        /// Every action below runs its queries through this one context.
        /// </summary>
        MisaroEntities2 db = new MisaroEntities2();
        // GET: Admin_Finance
        public ActionResult DashBoard()
        {
            if (Session["UserName2"] != null)
            {
                int adminId = Convert.ToInt32(Session["AdminId"]);
                var pur = db.VWOrderProductMasters.Where(x => x.IsActive == true).Sum(x => x.Amount);
                ViewBag.pur = pur;
                var sale1 = db.Tbl_Order.Sum(x => x.ProductPrice * x.OrderQuantity) ?? 0;
                var sale2 = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.Status == "Delivered").Sum(x => x.TotalPrice) ?? 0;
                double tot = 0;
                // A flat 18 percent is added on top of both sales sources; sale1 of 100 and sale2
                // of 50 give 27 tax and a totsales of 177.
                tot = tot + Convert.ToDouble(((sale1 + sale2) * 18) / 100);
                ViewBag.totsales = tot + sale1 + sale2;

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        public ActionResult GetPurchasePaymentDetailsByYear(int? year)
        {
            if (Session["UserName2"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }

            // Grouping happens in the query, so months without received rows are absent from the
            // result rather than reported as zero.
            var Payment = db.VWOrderProductMasters
                .Where(x => x.Recieve_date.Value.Year == year)
                   .GroupBy(x => x.Recieve_date.Value.Month)
                .Select(y => new
                {
                    Amount = y.Sum(p => p.Amount),
                    month = y.Key
                }).ToList();
            return Json(Payment);
        }
        public ActionResult GetSalePaymentDetailsByYear(int? year)
        {
            if (Session["UserName2"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            // Counts every order completed in the year, whatever its status.
            var sale = db.Tbl_Order
                .Where(x => x.CompleteOrderDate.Value.Year == year)
                   .GroupBy(x => x.CompleteOrderDate.Value.Month)
                .Select(y => new
                {
                    Amount = y.Sum(x =>x.ProductPrice*x.OrderQuantity),
                    month = y.Key
                });
            var sale2 = db.Tbl_BulkInvoiceMaster.Where(x=>x.IsActive==true && x.Status == "Delivered" && x.recieveDate.Value.Year == year)
                .GroupBy(x=>x.recieveDate.Value.Month).Select(y=>new {
                    Amount = y.Sum(x=>x.TotalPrice),
                    month=y.Key
                });
            // Concat merges both monthly lists, so a month found in both sources becomes one
            // group; 1000 in orders and 500 in invoices for March give 1770.
            var sale3 = sale.Concat(sale2).GroupBy(y => y.month).Select(y => new
            {
                Amount =(y.Sum(x=>x.Amount)*0.18)+y.Sum(x=>x.Amount),
                month=y.Key
            });
            return Json(sale3);
        }
        public ActionResult GetTaxsAmountByYear(int? Year)
        {
            if (Session["UserName2"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            double Amount = 0;
            var sale = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.Status == "Delivered" && x.recieveDate.Value.Year == Year).ToList();
            foreach(var item in sale)
            {
                // Each invoice uses its own percentage; TotalPrice 200 at 5 percent adds 10.
                var val = item.TotalPrice * item.percentage;
                double Total = System.Convert.ToDouble(val / 100);
                Amount += Total;
            }
            // Here orders count only when Delivered or Complete.
            var sale2 = db.Tbl_Order.Where(x => (x.OrderStatus == "Delivered" || x.OrderStatus == "Complete") && x.CompleteOrderDate.Value.Year == Year).ToList();
            foreach (var item in sale2)
            {
                // Quantity 3 at price 40 with TaxPersent 12 adds 14.4.
                var Pric = Convert.ToDouble((item.OrderQuantity)) * item.ProductPrice;
                var val = Pric * item.TaxPersent;
                double Total = System.Convert.ToDouble(val / 100);
                Amount += Total;
            }
            // Returns 0 when nothing in either source matches the year.
            return Json(Amount);
        }
    }
}
