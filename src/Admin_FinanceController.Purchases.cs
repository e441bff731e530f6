/*
 * Serves the admin finance pages for supplier purchases. It lists admin-placed orders filtered by
 * receive date and returns order or receive details as JSON. It saves invoice data with an
 * optional PDF, and lists completed or delivered orders alongside bulk invoices. Each action first
 * checks Session["UserName2"]; without it the user goes to AdminLogin or gets an error message.
 * Reads come from the db context's views, while SaveInvoiceDoc updates tbl_OrderProduct and
 * returns a script that sends the browser back to PurchasePayment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class Admin_FinanceController : Controller
    {
        // GET: Admin_Finance
        public ActionResult PurchasePayment(int? day, int? month,int? year, string totalPurchases)
        {
            if (Session["UserName2"] != null)
            {
                ViewBag.totalPurchases = totalPurchases;
                int adminId= Convert.ToInt32(Session["AdminId"]);
                // Only orders placed by "Admin" that are past the "Pending" and "Process" statuses
                // are listed. The date filters below then narrow this set in memory.
                List<VWOrderProductMaster> data = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.OrderBY=="Admin" && x.Status != "Pending" && x.Status != "Process" ).ToList();
                // All three parts given selects one receive day. Year and month with day null or 0
                // selects a whole month. All null or all 0 shows everything.
                if (year > 0 && month > 0 && day > 0)
                {
                    List<VWOrderProductMaster> dayVise = data.Where(x => x.Recieve_date.Value.Day == day && x.Recieve_date.Value.Month == month && x.Recieve_date.Value.Year == year && x.IsActive == true).ToList();
                    ViewBag.data = dayVise;
                }
                if (year > 0 && month > 0 && (day == 0 || day == null))
                {
                    List<VWOrderProductMaster> monthVise = data.Where(x => x.Recieve_date.Value.Month == month && x.Recieve_date.Value.Year == year && x.IsActive == true).ToList();
                    ViewBag.data = monthVise;
                }
                if (year == 0 && month == 0 && day == 0)
                {
                    ViewBag.data = data;
                }
                if (year == null && month == null && day == null)
                {
                    ViewBag.data = data;
                }
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        public JsonResult purchasePayDetail(int? orderNo,int? orderPK)
        {
            if (Session["UserName2"] == null)
            {
                return Json("Something Error", JsonRequestBehavior.AllowGet);
            }
            // Exactly one key must be given. orderNo alone returns a single order row, orderPK
            // alone returns all its receive rows, and both or neither falls through to the error
            // message.
            if (orderNo != null && orderPK == null)
            {
                VWOrderProductMaster data = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.SupOrderNo == orderNo && x.OrderBY == "Admin" && x.Status != "Pending").FirstOrDefault();

                return Json(data, JsonRequestBehavior.AllowGet);

            }
            else if (orderNo == null && orderPK != null)
            {
                List<VWRecieveOrderSuppier> data = db.VWRecieveOrderSuppiers.Where(x => x.IsActive == true && x.orderFk == orderPK).ToList();

                return Json(data, JsonRequestBehavior.AllowGet);

            }
            else
            {
                string msg = "Something Error";
                return Json(msg, JsonRequestBehavior.AllowGet);

            }
        }
        public ActionResult SaveInvoiceDoc(string Invoice, float? Amounts, HttpPostedFileBase Docs, int? OrderPk ,double? Taxs) 
        {
            if (Session["UserName2"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }

            // Invoice, amount, tax and order key are all required. The document is optional and
            // only replaces InvoiceDoc when one is sent and Upload.IsPicture accepts it with
            // ".pdf".
            if (Invoice != null && Amounts != null && Taxs !=null && OrderPk != null)
            {
               tbl_OrderProduct data = db.tbl_OrderProduct.Where(x => x.IsActive == true && x.Oerder_pk == OrderPk).FirstOrDefault();
                if (Docs != null && Upload.IsPicture(Docs, ".pdf"))
                {
                    Guid g = Guid.NewGuid();
                    
                    // The GUID keeps repeated uploads for one order from overwriting each other.
                    // For example, SupOrderNo 42 gives "Invoice_Of42_<guid>.pdf".
                    var fileName =  "Invoice_Of" + data.SupOrderNo + "_" + g.ToString() + System.IO.Path.GetExtension(Docs.FileName);
                    string path = System.IO.Path.Combine(Server.MapPath("/CompleteImage/"), fileName);
                    // The stored path is site-relative, while the physical path from MapPath is
                    // used only for saving the file.
                    string imgPath = "/CompleteImage/" + fileName;
                    Docs.SaveAs(path);
                    data.InvoiceDoc = imgPath;

                }
                data.Invoice = Invoice;
                data.Amount = Amounts;
                data.TaxOfOrder = Taxs;
                db.SaveChanges();
                // The response is a script rather than a view, so the browser shows the alert and
                // then reloads the purchase list.
                return Content("<script>alert('Record Update ....');window.location.href='/Admin_Finance/PurchasePayment'</script>");
            }
            else
            {
                return Content("<script>alert('Something Error !!!');window.location.href='/Admin_Finance/PurchasePayment'</script>");
            }
        }
        public ActionResult PurchaseRecieved(int? Year, int? Month,string SaleRecord)
        {
            if (Session["UserName2"] != null)
            {
                ViewBag.SaleRecord = SaleRecord;
                int adminId = Convert.ToInt32(Session["AdminId"]);

                // ToList runs the query first, so the grouping happens in memory. Each OrderNo
                // keeps its row with the highest OrderPk, and the result is sorted with the newest
                // CompleteOrderDate first.
                List<View_OrderList> data = db.View_OrderList.Where(x => x.OrderStatus == "Complete" || x.OrderStatus == "Delivered").ToList().GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y=>y.OrderPk).FirstOrDefault()).OrderByDescending(y => y.CompleteOrderDate).ToList();
                ViewBag.data = data;

                // Within each group every row shares the same UserPk, so this ordering keeps the
                // group's first row. The result is one bulk-invoice row per user.
                List<VWBulkInvoiceMaster> bulk = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true).ToList().GroupBy(x => x.UserPk).Select(x => x.OrderByDescending(y => y.UserPk).FirstOrDefault()).ToList();
                ViewBag.bulk = bulk;






                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
       
    }
}
