/*
 * Shows a delivery user's dashboard and marks that user's orders, bulk invoices and complaints as
 * delivered. Both actions require Session["dlName"] and limit every query to the int in
 * Session["dlpk"]; without it they redirect to Home/AdminLogin.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public class DeliveryMasterController : Controller
    {
        /// <summary>
        /// One context per controller instance; the entity changes made by Delivered stay tracked
        /// on it until SaveChanges.
        /// </summary>
        MisaroEntities2 db = new MisaroEntities2();

        public ActionResult DashBoard()
        {
            if (Session["dlName"] != null)
            {
                // Convert.ToInt32 turns a missing dlpk into 0, so such a session matches only rows
                // whose key column is 0.
                int dl = Convert.ToInt32(Session["dlpk"]);
                // ToList runs the query first, so grouping happens in memory. For OrderNo 40 with
                // OrderPk 12 and 15, only 15 is kept.
                ViewBag.ord = db.View_OrderList.Where(x => x.DeliveryFk == dl).ToList().GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).OrderByDescending(x => x.DeliveryDate).ToList();
                ViewBag.bulk = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.DeliveryFk == dl).OrderByDescending(x => x.DeliverDate).ToList();
                ViewBag.comp = db.VWProductComplainMasters.Where(x => x.IsAsctive == true && x.DeliverUserFk == dl).OrderByDescending(x => x.DeliverDate).ToList();
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        [HttpPost]
        public ActionResult Delivered(int? Order, int? bulk, int? comPk)
        {
            if (Session["dlName"] != null)
            {
                int dl = Convert.ToInt32(Session["dlpk"]);
                // Every row sharing the OrderNo is updated. OrderStatus and ReturnStatus are
                // checked separately, so one row can flip both.
                foreach (var o in db.Tbl_Order.Where(x => x.OrderNo == Order && x.DeliveryFk == dl).ToList())
                {
                    if (o.OrderStatus == "Pending")
                    {
                        o.OrderStatus = "Delivered";
                        o.CompleteOrderDate = DateTime.Now;
                    }
                    if (o.ReturnStatus == "Pending")
                    {
                        o.ReturnStatus = "Delivered";
                    }
                }
                foreach (var b in db.Tbl_BulkInvoiceMaster.Where(x => x.BulkPk == bulk && x.DeliveryFk == dl && x.Status == "Pending").ToList())
                {
                    b.Status = "Delivered";
                    b.recieveDate = DateTime.Now;
                }
                foreach (var c in db.Tbl_Register_Complain_Master.Where(x => x.Complain_Pk == comPk && x.DeliverUserFk == dl && x.Status == "Pending").ToList())
                {
                    c.Status = "Delivered";
                }
                // One SaveChanges commits all three updates together.
                db.SaveChanges();
                return Content("<script>alert('Marked Delivered');window.location.href='/DeliveryMaster/DashBoard'</script>");
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
    }
}
