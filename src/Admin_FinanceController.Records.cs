/*
 * Admin finance pages list purchase payments, fund transfers and each supplier's latest payment,
 * but only while Session["UserName2"] is set; otherwise they redirect to the admin login. The two
 * record actions load every row newest first, narrow it in memory to one day or one month from the
 * optional query values, and pass the list to the view as ViewBag.data.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
using System.Globalization;
namespace CyveDex.Controllers
{
    public partial class Admin_FinanceController : Controller
    {
        CultureInfo cult = new CultureInfo("hi-IN");

        #region TotalPurchaseRecord
        /// <summary>
        /// A day filter needs day, month and year all positive, and a month filter needs year and
        /// month positive with day null. All zero or all null gives every row; other mixes, such as
        /// a day of 0 with a month set, leave ViewBag.data unset.
        /// </summary>
        public ActionResult TotalPurchaseRecord(int? day, int? month, int? year)
        {
            if (Session["UserName2"] != null)
            {
                var spTotal = db.VWSupplierPayMasters.Where(x => x.IsActive == true).OrderByDescending(x => x.PayDate).ToList();
                // Comparing a null int? with 0 gives false, so a missing part skips this branch.
                // With day 3 and month 4, only rows paid on that day of that year remain.
                if (year > 0 && month > 0 && day > 0)
                {
                    var spDay = spTotal.Where(x => x.PayDate.Value.Day == day && x.PayDate.Value.Month == month && x.PayDate.Value.Year == year).ToList();

                    ViewBag.data = spDay;

                }
                // The else below also runs after a day match, but its all-zero test fails there,
                // so the day list stays.
                if (year > 0 && month > 0 && day == null)
                {
                    var spMonth = spTotal.Where(x => x.PayDate.Value.Month == month && x.PayDate.Value.Year == year).ToList();

                    ViewBag.data = spMonth;


                }
                else
                {
                    if (year == 0 && month == 0 && day == 0)
                    {
                        ViewBag.data = spTotal;
                    }
                }
                if (year == null && month == null && day == null)
                {
                    ViewBag.data = spTotal;
                }

                return View();
            }
            else
            {

                return RedirectToAction("AdminLogin", "Home");
            }
        }
        #endregion
        #region TotalSaleRecord
        public ActionResult TotalSaleRecord(int? day, int? month, int? year)
        {
            if (Session["UserName2"] != null)
            {
                // Unlike purchases, sales are not filtered by an active flag.
                var sale = db.vw_Fund2_master.OrderByDescending(x => x.transferdate).ToList();
                if (year > 0 && month > 0 && day > 0)
                {
                    var data = sale.Where(x => x.transferdate.Value.Day == day && x.transferdate.Value.Month == month && x.transferdate.Value.Year == year).ToList();
                    ViewBag.data = data;

                }
                // Year and month with a day of 0 or none give the month.
                if (year > 0 && month > 0 && (day == 0 || day == null))
                {

                    var data = sale.Where(x => x.transferdate.Value.Month == month && x.transferdate.Value.Year == year).ToList();

                    ViewBag.data = data;


                }
                else
                {
                    if (year == 0 && month == 0 && day == 0)
                    {
                        ViewBag.data = sale;
                    }
                }
                if (year == null && month == null && day == null)
                {
                    ViewBag.data = sale;
                }
                return View();
            }
            else
            {

                return RedirectToAction("AdminLogin", "Home");
            }
        }
        #endregion
        #region SuplierPaidRecord
        public ActionResult SuplierPaidRecord()
        {
            if (Session["UserName2"] != null)
            {
                var spl = db.SupplierMasters.Where(x => x.isactive == true).ToList();
                ViewBag.spl = spl;
                // Active rows are loaded and then grouped per supplier key in memory, and each
                // group keeps only its newest PayDate row.
                var sup = db.VWSupplierPayMasters.Where(x => x.IsActive == true).ToList().GroupBy(x => x.SuppliearFk).Select(x => x.OrderByDescending(y => y.PayDate).FirstOrDefault()).ToList();

                ViewBag.sup = sup;

                return View();
            }
            else
            {

                return RedirectToAction("AdminLogin", "Home");
            }
        }
        #endregion
    }
}
