/*
 * Handles a signed-in customer's bulk orders. Products are gathered on one open invoice per user
 * with status "Process", listed or removed there, and then submitted by switching that invoice to
 * "Pending". SaveBulkOrder creates the open invoice when needed, and All_BulkRecord, DeleteBulk
 * and FinalBulkRecord act on that same invoice or its lines. Submitted invoices are listed by
 * MyBulkOrders and opened by BulkOrder_Detail, while OrderComplain gathers a normal order's lines
 * and complaints for a view. Each action first checks Session["Email"] and takes the user id from
 * Session["UID"].
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class HomeController : Controller
    {
        public JsonResult SaveBulkOrder(Tbl_BulkProductMaster pd)
        {
            if (Session["Email"] == null)
            {
                return Json("PLease Login First !!!", JsonRequestBehavior.AllowGet);
            }
            // When Email is set, the session must also hold UID as integer text, or this line
            // throws.
            int UserId = int.Parse(Session["UID"].ToString());
            int bulkFK = 0;
            string rt = "";
            var openInvoice = db.Tbl_BulkInvoiceMaster
                .Where(x => x.IsActive == true && x.UserPk == UserId && x.Status == "Process")
                .FirstOrDefault();
                if (openInvoice == null)
                {
                    // The new order number is one above the highest active OrderNo, so a maximum
                    // of 41 gives 42; a null maximum starts numbering at 1.
                    var maxn = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true).Max(x => x.OrderNo);
                    var invoice = new Tbl_BulkInvoiceMaster()
                    {
                        UserPk = UserId,
                        Status = "Process",
                        OrderFrom = "Customer",
                        IsActive = true
                    };
                    if (maxn != null)
                    {
                        invoice.OrderNo = maxn + 1;
                    }
                    else
                    {
                        invoice.OrderNo = 1;
                    }
                    db.Tbl_BulkInvoiceMaster.Add(invoice);
                    // Saving the invoice first lets BulkPk be read from it, so the product line
                    // below can point at it.
                    db.SaveChanges();
                    bulkFK = invoice.BulkPk;
                    }
                    else
                {
                    bulkFK = openInvoice.BulkPk;
                }
                Tbl_BulkProductMaster bulkProduct;
                // A product that is already active on the open invoice is refused rather than
                // merged, so its stored quantity stays unchanged.
                var existing = db.Tbl_BulkProductMaster.Where(x => x.userFk == UserId && x.bulkFk == bulkFK && x.isaCative == true && x.prodFk == pd.prodFk).FirstOrDefault();
                if (existing != null)
                {
                    rt = "Record Already Exist !!!";
                    return Json(rt, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    bulkProduct = new Tbl_BulkProductMaster();
                    bulkProduct.userFk = UserId;
                    bulkProduct.prodFk = pd.prodFk;
                    bulkProduct.bulkFk = bulkFK;
                    bulkProduct.orderQntt = pd.orderQntt;
                    // Converting a DateTime with a format provider returns the same value, so the
                    // stored date is the current local time.
                    bulkProduct.cdate = Convert.ToDateTime(DateTime.Now, cult);
                    bulkProduct.isaCative = true;
                    db.Tbl_BulkProductMaster.Add(bulkProduct);
                    db.SaveChanges();
                    rt = "Record Added";
                    return Json(rt, JsonRequestBehavior.AllowGet);
                }
        }
        /// <summary>
        /// Returns the open invoice's lines, newest first, or the value true when no invoice is
        /// open, so callers must handle both shapes.
        /// </summary>
        public JsonResult All_BulkRecord(int? delPk)
        {
            if (Session["Email"] == null)
            {
                return Json("PLease Login First !!!", JsonRequestBehavior.AllowGet);
            }
            int UserId = int.Parse(Session["UID"].ToString());
            // All active rows of the view are loaded, then filtered in memory by user and invoice
            // below.
            var look = db.VWBulkProdMasters.Where(x => x.isaCative == true).ToList();
            var openInvoice = db.Tbl_BulkInvoiceMaster
                .Where(x => x.IsActive == true && x.UserPk == UserId && x.Invoice == null && x.Status == "Process").FirstOrDefault();
            if (openInvoice != null)
            {
                var eq = look.Where(x => x.userFk == UserId && x.bulkFk == openInvoice.BulkPk)
                    .OrderByDescending(c => c.cdate)
                    .ToList();
                return Json(eq, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Soft-deletes one bulk line by clearing isaCative, and only when it belongs to the
        /// current user. The response is the changed entity, or null when nothing matched.
        /// </summary>
        public JsonResult DeleteBulk(int? delPk)
        {
            if (Session["Email"] == null)
            {
                return Json("PLease Login First !!!", JsonRequestBehavior.AllowGet);
            }
            int UserId = int.Parse(Session["UID"].ToString());
            var det = db.Tbl_BulkProductMaster.Where(x => x.isaCative == true).ToList();
            // A null delPk matches no line, so the response is null and nothing is saved.
            var bulkProduct = det.Where(x => x.userFk == UserId && x.BukProd_Pk == delPk).FirstOrDefault();
            if (bulkProduct != null)
            {
                bulkProduct.isaCative = false;
                db.SaveChanges();
            }
            return Json(bulkProduct, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Submits the open invoice. After it moves to "Pending", no invoice matches "Process", so
        /// the next SaveBulkOrder opens a new one.
        /// </summary>
        public ActionResult FinalBulkRecord()
        {
            if (Session["Email"] != null)
            {
                int UserId = int.Parse(Session["UID"].ToString());
                var openInvoice = db.Tbl_BulkInvoiceMaster
                .Where(x => x.IsActive == true && x.UserPk == UserId && x.Invoice == null && x.Status == "Process").FirstOrDefault();
                if (openInvoice == null)
                {
                    // The response is a script that shows an alert and sends the browser back to
                    // the bulk order page.
                    return Content("<script>alert('No bulk order to send. Add a product first ...');window.location.href='/Home/BulkOrder'</script>");
                }
                openInvoice.Status = "Pending";
                // isSeen is reset and cDate is set, so the submission counts as unseen and is
                // dated at send time.
                openInvoice.isSeen = false;
                openInvoice.cDate = Convert.ToDateTime(DateTime.Now, cult);
                db.SaveChanges();
                return Content("<script>alert('Thanks For Your Bulk Order. We will connect You soon... ');window.location.href='/Home/BulkOrder'</script>");
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
            
        }

        /// <summary>
        /// Orders still in "Process" are left out, so only submitted invoices show, sorted by
        /// latest cDate first.
        /// </summary>
        public ActionResult MyBulkOrders()
        {
            if (Session["Email"] != null)
            {
                int UserId = int.Parse(Session["UID"].ToString());
                var inv = db.VWBulkInvoiceMasters
                        .Where(x => x.IsActive == true && x.UserPk == UserId && x.Status!="Process")
                        .OrderByDescending(x => x.cDate)
                        .ToList();
                ViewBag.inv = inv;
                return View();
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }
        /// <summary>
        /// Shows the current user's active lines for one bulk invoice, plus the first of them as
        /// header data and the active fault list.
        /// </summary>
        public ActionResult BulkOrder_Detail(int? bulk)
        {
            if (Session["Email"] != null)
            {
                int user = int.Parse(Session["UID"].ToString());
                var lo = db.VWBulkInvoiceMasters
                    .Where(x => x.IsActive == true)
                    .ToList();
                var go = db.VWBulkProdMasters.Where(x => x.isaCative == true).ToList();
                // Filtering by user as well as invoice keeps other users' lines out; a bulk id
                // with no match gives an empty list and null header data.
                var prod = go.Where(x => x.bulkFk == bulk && x.userFk == user).ToList();
                ViewBag.prod = prod;
                var data = go.Where(x => x.isaCative == true && x.bulkFk == bulk && x.userFk == user).FirstOrDefault();
                ViewBag.data = data;
                var flt = db.Tbl_Add_Fault
                    .Where(x => x.IsActive == true)
                    .ToList();
                ViewBag.flt = flt;
                return View();
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }
        /// <summary>
        /// Gathers one order's lines for the current user, uses the first line as header data, and
        /// adds the active faults and the complaints already filed for that order.
        /// </summary>
        public ActionResult OrderComplain(int? OrderNo)
        {
            if (Session["Email"] != null)
            {
                int UserId = int.Parse(Session["UID"].ToString());
                var orderLines = db.View_OrderList.Where(x=>x.OrderNo== OrderNo && x.UserFk == UserId).ToList();
                var data = orderLines.Where(x => x.OrderNo == OrderNo).FirstOrDefault();
                ViewBag.data = data;
                var prod = orderLines;
                ViewBag.prod = prod;
                var flt = db.Tbl_Add_Fault
                    .Where(x => x.IsActive == true)
                    .ToList();
                ViewBag.flt = flt;
                // Complaints are matched on the same order number and user, so only this
                // customer's complaints for this order appear.
                var comp = db.VWProductComplainMasters.Where(x => x.IsAsctive == true && x.ProOrderNO == OrderNo && x.userFk == UserId).ToList();
                ViewBag.comp = comp;
                return View();
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }
    }
}
