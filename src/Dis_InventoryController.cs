/*
 * Runs a distributor's inventory screens: it checks the login, builds bulk orders inside one open
 * "Process" invoice, moves that invoice to "Pending", and adds received quantities to the
 * per-product stock rows. SaveBulkOrder finds or creates the open invoice and attaches product
 * lines to it. It also seeds a stock row for each new product. All_BulkRecord and DeleteBulk list
 * those lines and deactivate them, FinalBulkRecord closes the invoice, and
 * BulkPrductUpdateForDis_Inventory books the ordered amounts as received stock. Session["dist"]
 * serves only as the login flag, while Session["dpk"] holds the distributor key that scopes the
 * queries. Removals clear an active flag and never remove rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    /// <summary>
    /// MVC builds a new controller for each request, so the context below lives for one request
    /// only.
    /// </summary>
    public class Dis_InventoryController : Controller
    {
        // GET: Dis_Inventory
        private MisaroEntities2 db = new MisaroEntities2();
        /// <summary>
        /// Culture passed along with each timestamp this controller writes.
        /// </summary>
        private CultureInfo cult = new CultureInfo("hi-IN");

        public ActionResult Dashboard()
        {
            // Only tests that the flag exists; the distributor key is read from a different
            // session entry.
            if (Session["dist"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("Distributor_Login", "Home");
            }
            
        }


        public ActionResult Stock_In(int? prd)
        {
            if (Session["dist"] != null)
            {
                // Convert.ToInt32 turns a missing "dpk" into 0, so the queries would then match
                // distributor 0.
                int dist = Convert.ToInt32(Session["dpk"]);
                // Lists products whose stock meets or beats the minimum, e.g. availQntt 150
                // against minQntt 100. A row whose availQntt is still null fails this SQL
                // comparison and also fails the one in Stock_Out, so it shows in neither list.
                ViewBag.req = db.VWAvialProducts.Where(x => x.IsActive == true && x.availQntt >= x.minQntt && x.orderMasterFk == dist && x.orderBy == "Distributor").ToList();
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/Distributor_Login'</script>");
            }
        }

        public ActionResult Stock_Out(int? prd)
        {
            if (Session["dist"] != null)
            {
                int dist = Convert.ToInt32(Session["dpk"]);
                // This is the counterpart of Stock_In: a stock of 80 against a minimum of 100
                // lands here.
                ViewBag.req = db.VWAvialProducts.Where(x => x.IsActive == true && x.availQntt < x.minQntt && x.orderMasterFk == dist && x.orderBy == "Distributor" ).ToList();
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/Distributor_Login'</script>");
            }
        }

        /// <summary>
        /// Adds one product line to the distributor's open invoice and creates that invoice first
        /// if none is open. It answers with a plain JSON message string.
        /// </summary>
        public JsonResult SaveBulkOrder(Tbl_BulkProductMaster pd)
        {
            if (Session["dist"] != null)
            {
                Tbl_BulkProductMaster pr;
                string msg = "";
                int dist = Convert.ToInt32(Session["dpk"]);
                int bulkFK = 0;
                // Any active invoice in "Process" counts as open for this distributor, and the
                // first match is used.
                Tbl_BulkInvoiceMaster openInvoice = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.DistFk == dist && x.Status == "Process").FirstOrDefault();
                if (openInvoice == null)
                {
                    // The maximum is taken over the active invoices of all distributors. On an
                    // empty set, Max on a nullable column gives null, which leads to order number
                    // 1. Otherwise a maximum of 41 gives 42.
                    var maxOrderNo = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true).Max(x => x.OrderNo);
                    Tbl_BulkInvoiceMaster obj = new Tbl_BulkInvoiceMaster();
                        obj.DistFk = dist;
                        obj.Status = "Process";
                        obj.OrderFrom = "Distributor";
                        obj.IsActive = true;
                        if(maxOrderNo!= null)
                        {
                            obj.OrderNo = maxOrderNo + 1;
                        }
                        else
                        {
                            obj.OrderNo = 1;
                        }
                        db.Tbl_BulkInvoiceMaster.Add(obj);
                        // The save has to happen now so that the database assigns BulkPk before
                        // the line below points at it.
                        db.SaveChanges();
                        bulkFK = obj.BulkPk;
                    
                }
                else
                {
                    bulkFK = openInvoice.BulkPk;
                }
                // A product already on this invoice is refused rather than having its quantity
                // added to the existing line.
                Tbl_BulkProductMaster existing = db.Tbl_BulkProductMaster.Where(x => x.bulkFk == bulkFK && x.isaCative == true && x.prodFk == pd.prodFk).FirstOrDefault();
                if (existing != null)
                {
                    msg = "Record Already Exist !!!";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    pr = new Tbl_BulkProductMaster();
                    pr.distFk = dist;
                    pr.prodFk = pd.prodFk;
                    pr.bulkFk = bulkFK;
                    pr.orderQntt = pd.orderQntt;
                    pr.cdate = Convert.ToDateTime(DateTime.Now, cult);
                    pr.isaCative = true;
                    db.Tbl_BulkProductMaster.Add(pr);
                    db.SaveChanges();

                    // The stock row is created only once for each distributor and product. It
                    // starts with minimum 100 and leaves availQntt unset until goods are received.
                    List<Tbl_AvailableProdQntt> availList = db.Tbl_AvailableProdQntt.Where(x => x.IsActive == true && x.productFk == pr.prodFk && x.orderMasterFk == dist && x.orderBy == "Distributor").ToList();
                    if (availList.Count == 0)
                    {
                        Tbl_AvailableProdQntt avail = new Tbl_AvailableProdQntt();
                        avail.productFk = pr.prodFk;
                        avail.orderBy = "Distributor";
                        avail.orderMasterFk = dist;
                        avail.minQntt = 100;
                        avail.IsActive = true;
                        avail.cdate = Convert.ToDateTime(DateTime.Now, cult);
                        db.Tbl_AvailableProdQntt.Add(avail);
                        db.SaveChanges();
                    }


                    msg = "Record Added";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }

            }
            else
            {
                var msg = "PLease Login First !!!";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the open invoice's lines for this distributor, newest first. It returns JSON
        /// true when no such invoice exists, so the caller must handle either an array or a
        /// boolean.
        /// </summary>
        public JsonResult All_BulkRecord( int? delPk, int? UserId)
        {
            if (Session["dist"] != null)
            {
                int dist = Convert.ToInt32(Session["dpk"]);
                // Every active line of every distributor is loaded into memory, and the
                // distributor and invoice filters run afterwards in LINQ to Objects.
                var allProd = db.VWBulkProdMasters.Where(x => x.isaCative == true).ToList();
                // This lookup also requires Invoice to be null, which the open-invoice lookup in
                // SaveBulkOrder does not require.
                var openInvoice = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.DistFk == dist && x.Invoice == null && x.Status=="Process").FirstOrDefault();
                if (openInvoice != null)
                {
                    List<VWBulkProdMaster> prod = allProd.Where(x => x.distFk == dist && x.bulkFk == openInvoice.BulkPk).OrderByDescending(c => c.cdate).ToList();
                    return Json(prod, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(true, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {
                var msg = "PLease Login First !!!";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Deactivates one line chosen by its key and limited to the session's distributor, then
        /// sends the changed entity back as JSON.
        /// </summary>
        public JsonResult DeleteBulk(int? delPk, int? UserId)
        {
            int dist = Convert.ToInt32(Session["dpk"]); 
            var allProd = db.Tbl_BulkProductMaster.Where(x => x.isaCative == true).ToList();
            var delProd = allProd.Where(x => x.distFk == dist && x.BukProd_Pk == delPk).FirstOrDefault();
            delProd.isaCative = false;
            db.SaveChanges();
            return Json(delProd, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Closes the open invoice by setting it to "Pending", clearing isSeen and stamping cDate.
        /// The next SaveBulkOrder call then starts a new invoice with the next order number.
        /// </summary>
        public ActionResult FinalBulkRecord(string user)
        {
            if (Session["dist"] != null)
            {
                int dist = Convert.ToInt32(Session["dpk"]);
                Tbl_BulkInvoiceMaster obj = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.DistFk == dist && x.Invoice == null && x.Status == "Process").FirstOrDefault();
                if (obj == null)
                {
                    // The script alert sends the browser back to the order page whether or not an
                    // order was closed.
                    return Content("<script>alert('No Open Order ...');window.location.href='/Dis_Inventory/OrderProduct'</script>");
                }
                obj.Status = "Pending";
                obj.isSeen = false;
                obj.cDate = Convert.ToDateTime(DateTime.Now, cult);
                db.SaveChanges();
                return Content("<script>alert('Order Created ....');window.location.href='/Dis_Inventory/OrderProduct'</script>");
            }
            else
            {
                return RedirectToAction("Distributor_Login", "Home");
            }

        }
        /// <summary>
        /// Supplies the active product catalogue and all of this distributor's active invoices to
        /// the order page.
        /// </summary>
        public ActionResult OrderProduct(int? orderPk)
        {
            if (Session["dist"] != null)
            {
                int dist = Convert.ToInt32(Session["dpk"]);
                ViewBag.pr = db.Tbl_Product.Where(x => x.IsActive == true).ToList();
                ViewBag.data = db.VWBulkInvoiceMasters.Where(c => c.DistFk == dist && c.IsActive == true).ToList();
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/Distributor_Login'</script>");
            }
        }


        /// <summary>
        /// Returns the distributor's stock row for a product, or an empty string when SaveBulkOrder
        /// has not yet seeded one. The client has to tell those two shapes apart.
        /// </summary>
        [HttpPost]
        public JsonResult CheckMinQntt(int? prodFk)
        {
            int dist = Convert.ToInt32(Session["dpk"]);
            Tbl_AvailableProdQntt avail = db.Tbl_AvailableProdQntt.Where(x => x.IsActive == true && x.productFk == prodFk && x.orderMasterFk == dist && x.orderBy == "Distributor").FirstOrDefault();
            if (avail == null)
            {
                var data = "";
                return Json(data, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(avail, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Loads one order row from the view by its key for the edit form.
        /// </summary>
        public ActionResult EditOrder(int? OrderPk)
        {
            if (Session["dist"] == null)
            {
                return RedirectToAction("Distributor_Login", "Home");
            }
            VWOrderProductMaster order = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Oerder_pk == OrderPk).FirstOrDefault();
            ViewBag.uData = order;
            return View();
        }
        /// <summary>
        /// Checks the keys in a fixed order, Prod, then sup, then orderPk, and deactivates only the
        /// first one that is present. When none is given it sends back the error alert.
        /// </summary>
        [HttpPost]
        public ActionResult Delete(int? Prod, int? sup, int? orderPk,int? exp)
        {
            if (Session["dist"] == null)
            {
                return RedirectToAction("Distributor_Login", "Home");
            }
            if (Prod != null)
            {
                var DataOfProd = db.Tbl_Product.Where(x => x.IsActive == true && x.ProductPk == Prod).FirstOrDefault();
                DataOfProd.IsActive = false;
                db.SaveChanges();
                return Content("<script>alert('Product Deleted....');window.location.href='/Dis_Inventory/OrderProduct'</script>");
            }
            else if (sup != null)
            {
                var DataOfSup = db.SupplierMasters.Where(x => x.isactive == true && x.supplierpk == sup).FirstOrDefault();
                DataOfSup.isactive = false;
                db.SaveChanges();
                return Content("<script>alert('Supplier Deleted....');window.location.href='/Dis_Inventory/OrderProduct'</script>");
            }
            else if (orderPk != null)
            {
                var DataOforder = db.tbl_OrderProduct.Where(x => x.IsActive == true && x.Oerder_pk == orderPk).FirstOrDefault();
                DataOforder.IsActive = false;
                db.SaveChanges();
                return Content("<script>alert('Order Deleted....');window.location.href='/Dis_Inventory/OrderProduct'</script>");
            }
            else
            {
                return Content("<script>alert('Somthing Error Deleted....');window.location.href='/Dis_Inventory/OrderProduct'</script>");

            }
            
        }

        /// <summary>
        /// Passes the order key straight to the view without reading any data.
        /// </summary>
        public ActionResult UsingQuantity(int? OrderPk)
        {
            if (Session["dist"] != null)
            {
                ViewBag.pk = OrderPk;
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/Distributor_Login'</script>");
            }
        }

        /// <summary>
        /// Lists the distributor's active invoices whose status is "Delivered" or "Complete".
        /// </summary>
        [HttpPost]
        public ActionResult RecieveOrder()
        {
            if (Session["dist"] != null)
            {
                int dist = Convert.ToInt32(Session["dpk"]);
                ViewBag.req = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.DistFk == dist && (x.Status == "Delivered" || x.Status == "Complete")).ToList();
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/Distributor_Login'</script>");
            }
        }

        /// <summary>
        /// Loads the order named by ret for the return form. Without ret it shows an alert and
        /// redirects to the inventory order page.
        /// </summary>
        public ActionResult Return_product(int? ret)
        {
            if (Session["dist"] != null)
            {
                if (ret != null)
                {
                    var order = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Oerder_pk == ret).FirstOrDefault();

                    ViewBag.uData = order;
                    return View();
                }
                else
                {
                    return Content("<script>alert('Somthing Error...');window.location.href='/Inventory/OrderProduct'</script>");
                }
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/Distributor_Login'</script>");
            }
        }


        /// <summary>
        /// Renders the view and does not touch emppk or the session.
        /// </summary>
        public ActionResult SendPDf(int? emppk)
        {
            return View();
        }

        /// <summary>
        /// Shows one invoice header together with its active lines, each filtered by both the
        /// distributor and the invoice key.
        /// </summary>
        public ActionResult DetailOfOrderOfDistributor(int? orderPk)
        {
            if (Session["dist"] != null)
            {
                int dist = Convert.ToInt32(Session["dpk"]);
                ViewBag.data = db.VWBulkInvoiceMasters.Where(c => c.DistFk == dist && c.IsActive == true && c.BulkPk == orderPk).FirstOrDefault();
                ViewBag.prd = db.VWBulkProdMasters.Where(x => x.isaCative == true && x.distFk == dist && x.bulkFk == orderPk).ToList();
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/Distributor_Login'</script>");
            }
        }

        /// <summary>
        /// The header list covers all of this distributor's active invoices, while the lines come
        /// only from the invoice given by orderPk.
        /// </summary>
        public ActionResult RecieveingQuantity(FormCollection cllt, int? orderPk)
        {
            if (Session["dist"] != null)
            {
                int dist = Convert.ToInt32(Session["dpk"]);
                ViewBag.data = db.VWBulkInvoiceMasters.Where(c => c.DistFk == dist && c.IsActive == true).ToList();
                ViewBag.prd = db.VWBulkProdMasters.Where(x => x.isaCative == true && x.distFk == dist && x.bulkFk == orderPk).ToList();

                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/Distributor_Login'</script>");
            }
        }

        /// <summary>
        /// Marks each line of the invoice as received at its ordered amount and adds that amount to
        /// the distributor's stock for the product.
        /// </summary>
        public ActionResult BulkPrductUpdateForDis_Inventory(FormCollection cllt, int? bulkFk)
        {
            if (Session["dist"] != null)
            {
                int dist = Convert.ToInt32(Session["dpk"]);
                // Only lines with a null recieveQntt are taken, so a second run does not count the
                // same goods twice.
                var lst = db.Tbl_BulkProductMaster.Where(x => x.bulkFk == bulkFk && x.isaCative == true && x.distFk == dist && x.recieveQntt == null).ToList();
                foreach (var item in lst)
                {
                    item.recieveQntt = item.orderQntt;
                    db.SaveChanges();
                    // Expects the row that SaveBulkOrder seeded when the product was first
                    // ordered.
                    Tbl_AvailableProdQntt avail = db.Tbl_AvailableProdQntt.Where(x => x.IsActive == true && x.productFk == item.prodFk && x.orderBy == "Distributor" && x.orderMasterFk == dist).FirstOrDefault();
                    // An existing stock of 40 plus an order of 60 gives 100. An unset stock simply
                    // takes the ordered 60.
                    if (avail.availQntt != null)
                    {
                        avail.availQntt = avail.availQntt + item.orderQntt;
                        db.SaveChanges();
                    }
                    else
                    {
                        avail.availQntt = item.orderQntt;
                        db.SaveChanges();
                    }
                }
                // Changes are saved after each step, so any lines already handled stay committed
                // even if a later step fails.
                return Content("<script>alert('Order Completed ...');window.location.href='/Dis_Inventory/OrderProduct'</script>");
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/Distributor_Login'</script>");
            }
        }
    }
}
