/*
 * Builds the admin order list: it loads all order rows and the active, complete bulk invoices,
 * then, when the session has a user name, filters them by status and optionally by year and month
 * into ViewBag. Without a session user name it redirects to the admin login.
 */
using Spire.Xls;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminController : Controller
    {
		public ActionResult OrderList(string orderStatus,int? Year,int? Month)
		{
			var orders = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();
			var bulkInvoices = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.Status == "Complete" && x.Status != "").OrderByDescending(x => x.cDate).ToList();
			if (Session["UserName"] != null)
			{
				if (Year > 0 && Month > 0)
				{
					// Only runs when both Year and Month are positive. Grouping by order number
					// keeps the row with the highest OrderPk, so each order appears once.
					ViewBag.CompleteOrderList = orders.Where(x => x.OrderStatus == orderStatus && x.OrderDate.Value.Year ==Year&& x.OrderDate.Value.Month == Month).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
					ViewBag.bulk = bulkInvoices.Where(x=>(x.cDate.Value.Year == Year)&&(x.cDate.Value.Month==Month)).ToList();
				}
				// Zero for both means no date filter. Other mixes, such as a year with no month,
				// set neither ViewBag entry.
				if(Year==0 && Month == 0)
				{
					ViewBag.CompleteOrderList = orders.Where(x => x.OrderStatus == orderStatus).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
					ViewBag.bulk = bulkInvoices;
				}
				// Null for both, as when no query values are passed, behaves like the zero case.
				if (Year == null && Month == null)
				{
					ViewBag.CompleteOrderList = orders.Where(x => x.OrderStatus == orderStatus).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
					ViewBag.bulk = bulkInvoices;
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
