/*
 * Serves the admin's inventory pages and AJAX endpoints over one Entity Framework context, moving
 * stock through two counters that change together: availQntt in the Tbl_AvailableProdQntt row
 * whose orderBy is "Admin", and Tbl_Product.Quantity. Supplier buying runs through
 * OrderProductFromSupplier, which adds lines to the single open "Process" order, and
 * FinalSuplierOrder, which sets that order to "Pending". EditOrder POST then adds received stock,
 * and Return_product POST takes returns back out. The bulk, retail and complaint completion
 * endpoints subtract stock and set isTransferFromInventory to "Yes". Most actions first require
 * Session["UserName3"] and otherwise redirect or reply with a script alert or a JSON message.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public class InventoryController : Controller
    {
        //
        // GET: /Inventory/

        MisaroEntities2 db = new MisaroEntities2();
        /// <summary>
        /// Culture used when converting posted date strings (RecieveDate, Returndate) to DateTime.
        /// Passing DateTime.Now through Convert.ToDateTime with it returns the same value, so there
        /// the culture has no effect.
        /// </summary>
        System.Globalization.CultureInfo cult = new System.Globalization.CultureInfo("hi-IN");

        /// <summary>
        /// Dashboard of active admin products that have fallen below their minimum, availQntt &lt;
        /// minQntt; Stock_Out uses the same filter.
        /// </summary>
        public ActionResult In_DashbOard()
        {

            // Without a session this action redirects to the admin login, while most other page
            // actions return an alert script that navigates there.
            if (Session["UserName3"] != null)
            {
              var req = db.VWAvialProducts.Where(x => x.IsActive == true && x.availQntt < x.minQntt && x.orderBy == "Admin").ToList();
                    
                
              
       
                    ViewBag.req = req;
           

                
                
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Lists active admin products whose available quantity has reached their minimum, newest
        /// first by cdate.
        /// </summary>
        public ActionResult Stock_In(int? prd)
        {

            if (Session["UserName3"] != null)
            {

             
                    // This test is the dashboard's turned around: availQntt 12 with minQntt 10
                    // puts a product here, while 8 with 10 puts it on the dashboard and on
                    // Stock_Out.
                    var list = db.VWAvialProducts.Where(x => x.IsActive == true && x.availQntt >= x.minQntt && x.orderBy == "Admin").OrderByDescending(x => x.cdate).ToList();
                
                  
              
                        
               
                        ViewBag.req = list;
                    
                   

                  
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }


        public ActionResult Stock_Out(int? prd)
        {

            if (Session["UserName3"] != null)
            {

              var list = db.VWAvialProducts.Where(x => x.IsActive == true && x.availQntt < x.minQntt && x.orderBy == "Admin").ToList();
                
               
               ViewBag.req = list;


             // The selected product is looked up in the below-minimum list already loaded, not in
             // the database, so a prd whose stock is at or above its minimum leaves uData null and
             // the view gets no selection.
             if (prd != null)
             {
                 var uData = list.Where(x => x.IsActive == true && x.productFk == prd).FirstOrDefault();
                 ViewBag.uData = uData;
                
             }
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }

        /// <summary>
        /// Order management page: all active admin orders newest first, plus active suppliers and
        /// products for the order form; orderPk picks one order out of that list for editing.
        /// </summary>
        public ActionResult OrderProduct(int ? orderPk)
        {

            if (Session["UserName3"] != null)
            {

                
                
                   var list = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.OrderBY == "Admin").OrderByDescending(x => x.Order_date).ToList();
               
               ViewBag.req = list;
                var spl = db.SupplierMasters.Where(x => x.isactive == true).ToList();
               
                ViewBag.spl = spl;
               
                var pr = db.Tbl_Product.Where(x=>x.IsActive==true).ToList();
                ViewBag.pr = pr;

                if (orderPk != null) 
                {
                    // As in Stock_Out, the lookup runs in memory over the list just loaded, so
                    // only an active admin order can be selected.
                    var uData = list.Where(x => x.IsActive == true && x.Oerder_pk == orderPk).FirstOrDefault();
                    ViewBag.uData = uData;
                }
                
               
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }
      
        /// <summary>
        /// Adds one product line to the currently open supplier order, creating that order first if
        /// none is open, and answers with "Record Added", "Record Already Exist" or an error
        /// message as JSON.
        /// </summary>
        [HttpPost]
        public JsonResult OrderProductFromSupplier(int? sup, int? prod,int ? orderQntt)
        {
            if (Session["UserName3"] == null)
            {
                return Json("Please Login First ...", JsonRequestBehavior.AllowGet);
            }
            if ((sup != null) && (prod != null) && (orderQntt != null))
            {
                string msg = "";
                // The open order is any active row with Status "Process", with no filter by
                // supplier; sup is stored only when a new order is created below, so lines added
                // to an existing open order join it whatever supplier is passed.
                var openOrder = db.tbl_OrderProduct.Where(x => x.IsActive == true && x.Status=="Process").FirstOrDefault();
                int supoderNoOut=0;
                int orderFk=0;
                if (openOrder == null)
	                {  int? maxSuppOrder=db.tbl_OrderProduct.Max(x => x.SupOrderNo);
                        
                        tbl_OrderProduct table=new tbl_OrderProduct()
                        {
                       Supp_fk=sup,
                        SupOrderNo=maxSuppOrder==null? 10000:maxSuppOrder+1,
                      Amount=0,
                      OrderBY="Admin",
                      Order_date=Convert.ToDateTime(DateTime .Now,cult),
                      Status="Process",
                      IsActive=true

                        };
		db.tbl_OrderProduct.Add(table);
        // Saving here makes the database assign Oerder_pk, which Entity Framework writes back to
        // the entity; the line row below needs that key.
        db.SaveChanges();
        orderFk=table.Oerder_pk;
        // SupOrderNo is nullable, hence the conversion; the line stores it as OrderNOs, the value
        // All_ProductSupRecord and EditOrder match lines on.
        supoderNoOut=Convert.ToInt32(table.SupOrderNo);

    }
    else 
    {
       
        orderFk=openOrder.Oerder_pk;
        supoderNoOut=Convert.ToInt32(openOrder.SupOrderNo);
    }
               
                // Duplicate check per open order and product among active lines only, so a line
                // soft-deleted by DeletOrder does not block adding that product again.
                var chkAlreadyExist=db.Tbl_PRoductOrderFromSupplier.Where(x=>x.IsActive==true && x.OrderFk==orderFk && x.prodfk==prod).FirstOrDefault();
                if (chkAlreadyExist!=null)
	                {
		                     msg="Record Already Exist";
                    return Json(msg, JsonRequestBehavior.AllowGet);
	                }

                
                  // Each line carries both the order key and its order number; OrderQuantity is
                  // the amount asked for, and EditOrder later caps the received total at it.
                  Tbl_PRoductOrderFromSupplier table1 = new Tbl_PRoductOrderFromSupplier()
                    {
                        OrderFk = orderFk,
                        OrderNOs=supoderNoOut,
                        prodfk = prod,
                        OrderQuantity = orderQntt,
                        OrderDate = Convert.ToDateTime(DateTime.Now, cult),
                        IsActive = true

                    };
                    db.Tbl_PRoductOrderFromSupplier.Add(table1);
                    db.SaveChanges();

                    msg = "Record Added";
                    return Json(msg, JsonRequestBehavior.AllowGet);

                
            }
            else 
            {
                // Reached when any of supplier, product or quantity is missing; nothing is
                // written.
                string msg = "Something Error !!!";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
         
        }

        /// <summary>
        /// Closes the open order by moving it from "Process" to "Pending". The target is found by
        /// the highest SupOrderNo over all orders and is changed only if that same row is active
        /// and still "Process".
        /// </summary>
        public ActionResult FinalSuplierOrder()
        {
            if (Session["UserName3"] != null)
            {
                int? max = db.tbl_OrderProduct.Max(x => x.SupOrderNo);

                var upData = db.tbl_OrderProduct.Where(x => x.IsActive == true && x.Status == "Process" && x.SupOrderNo == max).FirstOrDefault();
                // Example: if order 10008 is already "Pending" while 10007 is "Process", upData is
                // null and nothing changes, yet the success alert below still shows.
                if (upData != null)
                {
                    upData.Status = "Pending";
                    db.SaveChanges();
                }
                return Content("<script>alert('Order Record Added...');window.location.href='/Inventory/OrderProduct'</script>");
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }

        public ActionResult All_ProductSupRecord()
        {
            if (Session["UserName3"] != null)
            {

                
              
                // Finds the open order as the highest order number among active "Process" orders
                // and returns its active lines as JSON, matched on OrderNOs rather than on the
                // order key.
                int? max = db.tbl_OrderProduct.Where(x => x.IsActive == true && x.Status == "Process").Max(x => x.SupOrderNo);
				var data=db.VwOrderProdFromSupplierMasters.Where(x=>x.IsActive==true && x.OrderNOs==max).ToList();

				return Json(data, JsonRequestBehavior.AllowGet);
              
               
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }
        /// <summary>
        /// Soft-deletes one order line by clearing IsActive and returns the updated row as JSON;
        /// the row stays in the table but drops out of every IsActive filter.
        /// </summary>
        public ActionResult DeletOrder(int ? pk)
        {
            if (Session["UserName3"] != null)
            {
                if (pk != null)
                {
                    var data = db.Tbl_PRoductOrderFromSupplier.Where(x => x.OrderSuplierProPK == pk && x.IsActive == true).FirstOrDefault();
                    data.IsActive = false;
                    db.SaveChanges();
                    return Json(data, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    string msg = "Error";
                    return Json(msg, JsonRequestBehavior.AllowGet); 
                }


                
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }
        /// <summary>
        /// Returns the admin availability row for a product, or an empty string when none exists,
        /// so the caller can tell the two apart; this endpoint does not check the session.
        /// </summary>
        public JsonResult CheckMinQntt(int ? prodFk)
        {
            var avail = db.Tbl_AvailableProdQntt.Where(x => x.IsActive == true && x.productFk == prodFk && x.orderBy == "Admin").FirstOrDefault();


            if (avail == null)
            {
                string data = "";
                return Json(data, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(avail, JsonRequestBehavior.AllowGet);
            }
        }






        /// <summary>
        /// Loads an order header and its active lines, matched on both order number and order key,
        /// for the receive form that posts to the action below.
        /// </summary>
        public ActionResult EditOrder(int ? OrderPk)
        {
            if (Session["UserName3"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }

          

            var data= db.VWOrderProductMasters.Where(x=>x.IsActive==true && x.Oerder_pk==OrderPk).FirstOrDefault();
            ViewBag.uData = data;

			var list=db.VwOrderProdFromSupplierMasters.Where(x=>x.IsActive==true && x.OrderNOs==data.SupOrderNo && x.OrderFk==data.Oerder_pk).ToList();
			ViewBag.prod=list;

            return View();
        }











        /// <summary>
        /// Records a delivery against the order's lines. Request.Form joins repeated fields of one
        /// name with commas, so ordprodPk, RecieveQuantity and RecieveDate arrive as parallel lists
        /// whose i-th items describe one line; the split assumes no value contains a comma.
        /// </summary>
        [HttpPost]
        public ActionResult EditOrder(FormCollection frm, string Status)
        {
            if (Session["UserName3"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            int orderfk=0;
           

            string prdPks = Request.Form["ordprodPk"];
            string quantities=Request.Form["RecieveQuantity"];

            string setDate = Request.Form["RecieveDate"];
           

                    string[] PrdPk = prdPks.Split(',');
                    string[] qnty = quantities.Split(',');
                    string[] recDate = setDate.Split(',');

               
            // A row over its ordered quantity leaves before Commit, so no row of the form is kept.
            using (var tx = db.Database.BeginTransaction())
            {
                // The loop runs over the date list, so the key and quantity lists need at least as
                // many items.
                for (int i = 0; i < recDate.Length; i++)
                {
                    int pk =Convert.ToInt32(PrdPk[i]);

                     var upData = db.Tbl_PRoductOrderFromSupplier.Where(x => x.IsActive == true && x.OrderSuplierProPK == pk).FirstOrDefault();
                    orderfk =Convert.ToInt32(upData.OrderFk);


                    var upAvail= db.Tbl_AvailableProdQntt.Where(x => x.IsActive == true && x.productFk == upData.prodfk&& x.orderBy=="Admin").FirstOrDefault();
                   
                    var upSupply= db.Tbl_Product.Where(x => x.IsActive == true && x.ProductPk == upData.prodfk).FirstOrDefault();
                
                   // When the availability is null, the three quantities are set to this
                   // delivery's amount rather than increased by it.
                   if (upAvail.availQntt != null)
                    {
                        if (upData.RecieveQuantity!=null)
                        {
                            // Received quantity accumulates across deliveries. Example: ordered
                            // 50, earlier received 20, now 15 gives RecieveQuantity 35, and
                            // availQntt and Quantity each rise by 15.
                            upData.RecieveQuantity = upData.RecieveQuantity + Convert.ToInt32(qnty[i]);
                        }
                           else
                           {
                               upData.RecieveQuantity =Convert.ToInt32(qnty[i]);
                           }
						upSupply.Quantity = upSupply.Quantity + Convert.ToInt32(qnty[i]);

						 upAvail.availQntt = upAvail.availQntt + Convert.ToInt32(qnty[i]);

                         
                    }
                    else 
                    {
                        upData.RecieveQuantity = Convert.ToInt32(qnty[i]);
                        upSupply.Quantity = upData.RecieveQuantity;
                        upAvail.availQntt = upData.RecieveQuantity;       
                    }
					// Checked after the increases, against the running total: continuing the
					// example, a further 20 would make 55, above the 50 ordered, and the action
					// returns here.
					if (upData.OrderQuantity < upData.RecieveQuantity)
					{
						 return Content("<script>alert('Max Than Order Quantity. Please Enetr right quantity...');window.location.href='/Inventory/EditOrder?OrderPk=" + upData.OrderFk + "'</script>");
	                 
					}
					          
                
                    // Copies the new available stock onto the line and sets what is still owed;
                    // for 35 received of 50, RemindQuantity becomes 15.
                    upData.Avial_qntt = upAvail.availQntt;
                    upData.RemindQuantity = upData.OrderQuantity - upData.RecieveQuantity;
                  upData.RecieveDate=Convert.ToDateTime(recDate[i],cult);
                    // These saves run inside the transaction, so they are kept only once Commit is
                    // reached.
                    db.SaveChanges();

                    // One history row per delivery holding only this delivery's amount, while
                    // RecieveQuantity above holds the running total.
                    Tbl_RecieveProdOrderMastre recieve = new Tbl_RecieveProdOrderMastre()
                    {
                        prodFk = upData.prodfk,
                        ProdOrderNo = upData.OrderNOs,
                        orderFk = upData.OrderFk,
                        recieveQntt = Convert.ToInt32(qnty[i]),
                        recieveDate = Convert.ToDateTime(recDate[i], cult),
                        IsActive = true
                    };
                    db.Tbl_RecieveProdOrderMastre.Add(recieve);
                    db.SaveChanges();
                       

                   
                
                   
                }

                // orderfk comes from the last line processed, so all posted lines are taken to
                // belong to one order; that order's status becomes the posted Status and its
                // receive date is set to now.
                var upcha = db.tbl_OrderProduct.Where(x => x.Oerder_pk == orderfk && x.IsActive == true).FirstOrDefault();
                upcha.Status = Status;
        upcha.Recieve_date=Convert.ToDateTime(DateTime .Now,cult);
                db.SaveChanges();
                tx.Commit();
            }

                return Content("<script>alert('Product Updated...');window.location.href='/Inventory/OrderProduct'</script>");
            
        }
        /// <summary>
        /// Soft-deletes one product, supplier or order; the first non-null of Prod, sup and orderPk
        /// decides which, and the later ones are ignored.
        /// </summary>
        public ActionResult Delete(int ? Prod,int ?sup,int ? orderPk,int ? exp)
        {
            if (Session["UserName3"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }

            if (Prod != null)
            {
                var delprod = db.Tbl_Product.Where(x => x.IsActive == true && x.ProductPk == Prod).FirstOrDefault();
                delprod.IsActive = false;
                db.SaveChanges();


               

                return Content("<script>alert('Product Deleted....');window.location.href='/Inventory/AddProduct'</script>");
            }
            else if(sup!=null)
            {
                var delspli = db.SupplierMasters.Where(x => x.isactive == true && x.supplierpk == sup).FirstOrDefault();
                delspli.isactive = false;
                db.SaveChanges();

                return Content("<script>alert('Supplier Deleted....');window.location.href='/Inventory/AddSupplier'</script>");
            }

            else if (orderPk != null)
            {
                var delorder = db.tbl_OrderProduct.Where(x => x.IsActive == true && x.Oerder_pk == orderPk).FirstOrDefault();
                delorder.IsActive = false;
                db.SaveChanges();
                return Content("<script>alert('Order Deleted....');window.location.href='/Inventory/OrderProduct'</script>");
            }
            else
            {
                return Content("<script>alert('Somthing Error Deleted....');window.location.href='/Inventory/OrderProduct'</script>");
            }
            
        }


        public ActionResult AddProduct()
        {
            if (Session["UserName3"] != null)
            {
                ViewBag.pr = db.Tbl_Product.Where(x => x.IsActive == true).ToList();
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }

        public ActionResult AddSupplier()
        {
            if (Session["UserName3"] != null)
            {
                ViewBag.spl = db.SupplierMasters.Where(x => x.isactive == true).ToList();
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }

        /// <summary>
        /// Adds an active supplier under the posted name; the name is not compared with existing
        /// suppliers, so posting it twice gives two rows.
        /// </summary>
        [HttpPost]
        public ActionResult AddSupplier(string suppliername)
        {
            if (Session["UserName3"] != null)
            {
                db.SupplierMasters.Add(new SupplierMaster() { suppliername = suppliername, isactive = true });
                db.SaveChanges();
                return Content("<script>alert('Supplier Added....');window.location.href='/Inventory/AddSupplier'</script>");
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }

        /// <summary>
        /// Returns the active lines of one order, by order number, as JSON; there is no session
        /// check here.
        /// </summary>
        public JsonResult AllProdOrderData(int ?OrderNO)
        {
          var data=db.VwOrderProdFromSupplierMasters.Where(x=>x.IsActive==true && x.OrderNOs==OrderNO).ToList();



          return Json(data, JsonRequestBehavior.AllowGet);
        }

        public ActionResult RecieveOrder()
        {
            if (Session["UserName3"] != null)
            {
              
               
				// Amount is non-null on every order OrderProductFromSupplier creates, since it
				// starts at 0, so this lists all of those admin orders.
				var list=db.VWOrderProductMasters.Where(x=>x.IsActive==true && x.Amount!=null && x.OrderBY=="Admin").ToList();
               
               
                  
               
                    ViewBag.req = list;


              
               
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Shows an order and its active lines for entering returns; without ret it alerts and goes
        /// back to OrderProduct.
        /// </summary>
        public ActionResult Return_product(int? ret)
        {

            if (Session["UserName3"] != null)
            {
                if (ret != null)
	                {
		                
                      var order = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Oerder_pk == ret).FirstOrDefault();
                ViewBag.uData = order;
                var prod = db.VwOrderProdFromSupplierMasters.Where(x => x.IsActive == true && x.OrderNOs == order.SupOrderNo && x.OrderFk == order.Oerder_pk).ToList();
                ViewBag.prod = prod;
                return View();

                    }
                    else
                    {
                        return Content("<script>alert('Somthing Error...');window.location.href='/Inventory/OrderProduct'</script>");
                    }
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// Records returns against the order's lines, read from ordprodPk, ReturnQuantity and
        /// Returndate as parallel comma-joined lists, like the receive form.
        /// </summary>
        [HttpPost]
        public ActionResult Return_product(FormCollection coll, string ret)
        {
            if (Session["UserName3"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }

           
                int orderfk = 0;

            string prdPks = Request.Form["ordprodPk"];
            string quantities = Request.Form["ReturnQuantity"];

            string retDate = Request.Form["Returndate"];


            string[] PrdPk = prdPks.Split(',');
            string[] qnty = quantities.Split(',');
            string[] retSetDate = retDate.Split(',');
            
            // String.Split never yields null items, so this guard depends on the first row having
            // both a date and a quantity; otherwise nothing is written and the form reopens.
            if (retSetDate[0] != null && retSetDate[0] != "" && qnty[0]!="")
            {


            for (int i = 0; i < retSetDate.Length; i++)
            {
                // Rows with a blank date or quantity are skipped, so stock can be returned on some
                // lines only.
                if (retSetDate[i] != "" && qnty[i] != "")
                {


                    int pk = Convert.ToInt32(PrdPk[i]);

                    var upData = db.Tbl_PRoductOrderFromSupplier.Where(x => x.IsActive == true && x.OrderSuplierProPK == pk).FirstOrDefault();
                    orderfk = Convert.ToInt32(upData.OrderFk);

                    var upSupply = db.Tbl_Product.Where(x => x.IsActive == true && x.ProductPk == upData.prodfk).FirstOrDefault();

                    var upAvail = db.Tbl_AvailableProdQntt.Where(x => x.IsActive == true && x.productFk == upData.prodfk&& x.orderBy=="Admin").FirstOrDefault();
                    // ReturnQuantity is replaced by this return, not added to, while the received
                    // quantity is reduced by it. Example: 35 received and 5 returned gives
                    // RecieveQuantity 30 and RemindQuantity 50 - 30 = 20.
                    upData.ReturnQuantity = Convert.ToInt32(qnty[i]);

                   
                        
								
							
                            upData.RecieveQuantity =upData.RecieveQuantity-Convert.ToInt32(qnty[i]);
                            // Avial_qntt is computed from availQntt before that field is lowered a
                            // few lines below, so both end at the same value.
                            upData.Avial_qntt = upAvail.availQntt - Convert.ToInt32(qnty[i]);

                        upSupply.Quantity = upSupply.Quantity - Convert.ToInt32(qnty[i]);

                        upAvail.availQntt = upAvail.availQntt - Convert.ToInt32(qnty[i]);
                   
                    upData.RemindQuantity = upData.OrderQuantity - upData.RecieveQuantity;
          upData.Returndate = Convert.ToDateTime(retSetDate[i], cult);
                    // Each row is saved on its own with no transaction, so rows before a failing
                    // one stay saved.
                    db.SaveChanges();
                       
                    
                   

                }
            }
            // The order keyed by the last processed row is marked "Half Recieve" whatever was
            // returned, and its return date is taken from the first row.
            var upcha = db.tbl_OrderProduct.Where(x => x.Oerder_pk == orderfk && x.IsActive == true).FirstOrDefault();
            upcha.Status = "Half Recieve";
            upcha.Return_date = Convert.ToDateTime(retSetDate[0], cult);
        db.SaveChanges();
                return Content("<script>alert('Return Product Updated...');window.location.href='/Inventory/OrderProduct'</script>");
            }
            else
            {
                // ret is JavaScript-string-encoded because it is placed inside a quoted URL in the
                // script.
                return Content("<script>alert('Enter Return  Date Or Quantity !!!');window.location.href='/Inventory/Return_product?ret=" + HttpUtility.JavaScriptStringEncode(ret) + "'</script>");
            }
            }
           
        

        public ActionResult ReturnProductList()
        {
            if (Session["UserName3"] != null)
            {


                // Orders that have had a return, shown by a set Return_date.
                var list = db.VWOrderProductMasters.Where(x => x.Return_date != null && x.IsActive == true && x.OrderBY == "Admin").ToList();
                
				ViewBag.dt = list;

              

                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }



        public ActionResult ManageInventory()
        {

            if (Session["UserName3"] != null)
            {
                // The rows are loaded into memory first, then grouped by OrderNo keeping the row
                // with the highest OrderPk, so each delivered order shows once; rows 41 and 42 of
                // one order leave only 42. The result is sorted by DeliveryDate, newest first.
                var ord = db.View_OrderList.Where(x => x.DeliveryDate != null && x.DeliveryFk != null).ToList().GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).OrderByDescending(x => x.DeliveryDate).ToList();
                ViewBag.ord = ord;

                // Delivered bulk invoices and complaints for the same page; BulkOrder_ByCutomer,
                // BulkOrder_ByDistributor and ReturnProductComplain run the same queries for their
                // own views.
                var bulk = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.DeliveryFk != null && x.DeliverDate != null).OrderByDescending(x => x.DeliverDate).ToList();
                ViewBag.bulk = bulk;



                var comp = db.VWProductComplainMasters.Where(x => x.IsAsctive == true && x.DeliverDate != null && x.DeliverDate!=null).OrderByDescending(x => x.DeliverDate).ToList();
                
                
               
                    ViewBag.comp = comp;
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }

        public ActionResult BulkOrder_ByCutomer()
        {
            if (Session["UserName3"] != null)
            {
                var bulk = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.DeliveryFk != null && x.DeliverDate != null).OrderByDescending(x => x.DeliverDate).ToList();
                ViewBag.bulk = bulk;

                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }

        public ActionResult BulkOrder_ByDistributor()
        {
            if (Session["UserName3"] != null)
            {

                var bulk = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.DeliveryFk != null && x.DeliverDate != null).OrderByDescending(x => x.DeliverDate).ToList();
                ViewBag.bulk = bulk;

                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }
        public ActionResult ReturnProductComplain()
        {
            if (Session["UserName3"] != null)
            {

				var comp=db.VWProductComplainMasters.Where(x=>x.IsAsctive==true && x.DeliverDate!=null && x.DeliverDate!=null).OrderByDescending(x=>x.DeliverDate).ToList();
                ViewBag.comp = comp;
                return View();
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }

       /// <summary>
       /// Loads one bulk order's product lines for a distributor or a user; when both keys are
       /// given, the user's lines replace the distributor's in ViewBag. data is the first of those
       /// lines, since its filter repeats the query's.
       /// </summary>
       public ActionResult ViewBUlkOrderDetail(int ? bulk,int ? UserFk,int? distFk)
        {
            if (Session["UserName3"] != null)
            {
                if (distFk != null)
                {
                    var prod = db.VWBulkProdMasters.Where(x => x.isaCative == true && x.bulkFk == bulk && x.distFk == distFk).ToList();
                    ViewBag.prod = prod;

                    var data = prod.Where(x => x.bulkFk == bulk && x.distFk == distFk).FirstOrDefault();
                    ViewBag.data = data;
                }
                if (UserFk != null)
                {

                    var prod = db.VWBulkProdMasters.Where(x => x.isaCative == true && x.bulkFk == bulk && x.userFk == UserFk).ToList();
                    ViewBag.prod = prod;

                    var data = prod.Where(x => x.bulkFk == bulk && x.userFk == UserFk).FirstOrDefault();
                    ViewBag.data = data;
                }
                
              

                return View();
              
            }
            else
            {
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }
        }
        /// <summary>
        /// Returns the active bulk line for a product, user and bulk order, or null as JSON when
        /// none matches.
        /// </summary>
        public JsonResult ChckQuantiy(int blkPrd, int?userfk,int? bulk)
        {
            if (Session["UserName3"] == null)
            {
                return Json("Please Login First ...", JsonRequestBehavior.AllowGet);
            }

            var chck = db.VWBulkProdMasters.Where(x => x.isaCative == true && x.prodFk == blkPrd && x.userFk == userfk && x.bulkFk==bulk).FirstOrDefault();
             

       
                return Json(chck, JsonRequestBehavior.AllowGet);
           
        }

        /// <summary>
        /// Takes a bulk order's products out of stock, using quantities posted as parallel prodPks
        /// and sendQ lists.
        /// </summary>
        public ActionResult BulkPrductUpdateForInventory(int? userfk, int? bulkFk, int? sendQntt, FormCollection collect)
        {
            if (Session["UserName3"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            // Blocks a second transfer: once the invoice is marked "Yes" below, posting again
            // changes nothing.
            if (db.Tbl_BulkInvoiceMaster.Any(x => x.BulkPk == bulkFk && x.isTransferFromInventory == "Yes"))
            {
                return Content("<script>alert('Order Already Completed From Inventory ...');window.location.href='/Inventory/ManageInventory'</script>");
            }
            // userfk is only tested for null; the line lookups below go by product and bulk keys.
            if (userfk != null && bulkFk!=null)
            {

                string prdPks = Request.Form["prodPks"];
                string quantities = Request.Form["sendQ"];

                string[] PrdPk = prdPks.Split(',');
                string[] qnty = quantities.Split(',');



                for (int i = 0; i < PrdPk.Length; i++)
                {
                    int pk = Convert.ToInt32(PrdPk[i]);

                    var data = db.Tbl_BulkProductMaster.Where(x => x.prodFk == pk && x.bulkFk == bulkFk && x.isaCative == true).FirstOrDefault();
                    if (data!=null)
                    {
                        
                    
                    // The bulk line records what was sent; when no line matches, stock is still
                    // reduced below.
                    data.sendQntt = Convert.ToInt32(qnty[i]);
                    db.SaveChanges();
                    
                    }


                    // Both counters drop by the sent amount: sending 4 against availQntt 30 and
                    // Quantity 32 leaves 26 and 28.
                    var invt = db.Tbl_AvailableProdQntt.Where(x => x.IsActive == true && x.productFk == pk&x.orderBy=="Admin").FirstOrDefault();
                    invt.availQntt = invt.availQntt - Convert.ToInt32(qnty[i]);
                    db.SaveChanges();


var updProd=db.Tbl_Product.Where(x=>x.IsActive==true && x.ProductPk==pk ).FirstOrDefault();
updProd.Quantity = updProd.Quantity - Convert.ToInt32(qnty[i]);
db.SaveChanges();


                }


                // No transaction is used, so stock already reduced for earlier products stays if a
                // later product fails; the invoice is marked only after the loop.
                var upinv = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.BulkPk == bulkFk).FirstOrDefault();
                upinv.isTransferFromInventory = "Yes";
                db.SaveChanges();



                return Content("<script>alert('Prodcu Quantity Has Been Updated ...');window.location.href='/Inventory/ManageInventory'</script>");
            }
            else
            {
                return Content("<script>alert('Something Error !!! ');window.location.href='/Inventory/ManageInventory'</script>");
            }
        }

        /// <summary>
        /// Completes a bulk order in one call by deducting each line's full orderQntt, not
        /// sendQntt, from both stock counters. Exactly one of user and DistFk must be set to choose
        /// whose lines are taken; both or neither returns an error message.
        /// </summary>
        public JsonResult CompleteBulkProductFromInventory(int? bulk,int ? user, int? DistFk)
        {
            if (Session["UserName3"] != null)
            {

                string msg = "";
                if (db.Tbl_BulkInvoiceMaster.Any(x => x.BulkPk == bulk && x.isTransferFromInventory == "Yes"))
                {
                    msg = "Order Already Completed From Inventory ...";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }

                if (user != null && DistFk==null)
                {

                    var upData = db.Tbl_BulkProductMaster.Where(x => x.isaCative == true && x.bulkFk == bulk && x.userFk == user).ToList();

                    foreach (var item in upData)
                    {
                        var invt = db.Tbl_AvailableProdQntt.Where(x => x.IsActive == true && x.productFk == item.prodFk & x.orderBy == "Admin").FirstOrDefault();
                        // Example: a line with orderQntt 6 against availQntt 40 leaves 34.
                        invt.availQntt = invt.availQntt - item.orderQntt;
                        db.SaveChanges();

                        var updProd = db.Tbl_Product.Where(x => x.IsActive == true && x.ProductPk == item.prodFk).FirstOrDefault();
                        updProd.Quantity = updProd.Quantity - item.orderQntt;
                        db.SaveChanges();
                    }

                    var upInvt = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.BulkPk == bulk).FirstOrDefault();
                    upInvt.isTransferFromInventory = "Yes";
                    db.SaveChanges();


                    msg = "Order Completed From Inventory ...";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }
                else if (user == null && DistFk !=null)
                {


                    var upData = db.Tbl_BulkProductMaster.Where(x => x.isaCative == true && x.bulkFk == bulk && x.distFk == DistFk).ToList();

                    foreach (var item in upData)
                    {
                         var invt = db.Tbl_AvailableProdQntt.Where(x => x.IsActive == true && x.productFk == item.prodFk & x.orderBy == "Admin").FirstOrDefault();
                        invt.availQntt = invt.availQntt - item.orderQntt;
                        db.SaveChanges();



                        var updProd = db.Tbl_Product.Where(x => x.IsActive == true && x.ProductPk == item.prodFk).FirstOrDefault();
        updProd.Quantity = updProd.Quantity - item.orderQntt;
        db.SaveChanges();
    }

        var upInvt = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.BulkPk == bulk).FirstOrDefault();
        upInvt.isTransferFromInventory = "Yes";
        db.SaveChanges();


        msg = "Order Completed From Inventory ...";
                        return Json(msg, JsonRequestBehavior.AllowGet);
                    



                }
                else
                {

                    msg = "Something Error ...";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }

                
            }
            else
            {
                string msg = "Please Login First ...";
                return Json(msg, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Completes a retail order: each pending, not yet transferred row with that order number
        /// gets the invoice text and a transfer mark, and stock drops by its OrderQuantity.
        /// </summary>
        public JsonResult CompleteOrderFromInventory(int? orderNo)
        {
            if (Session["UserName3"] == null)
            {
                return Json("Please Login First ...", JsonRequestBehavior.AllowGet);
            }
         
              // All orders are read into memory, and the filter below runs there rather than in
              // the database.
              var ordData = db.Tbl_Order.ToList();



              if (orderNo != null)
              {


                  // The invoice text is a fixed prefix followed by 10000 plus the order number, so
                  // order 25 gives a suffix of 10025; every row of the order gets the same text.
                  string invoice = "DAS/22-23/" + (10000 + orderNo);

                  // Rows already marked "Yes" are excluded, so a repeated call deducts nothing and
                  // still returns the success message; OrderStatus itself stays "Pending".
                  var upOrde = ordData.Where(x => x.OrderNo == orderNo && x.OrderStatus==  "Pending" && x.isTransferFromInventory != "Yes").ToList();

                  foreach (var item in upOrde)
                  {
                      item.isTransferFromInventory = "Yes";
                      item.Invoice = invoice;
                      db.SaveChanges();


                      var invt = db.Tbl_AvailableProdQntt.Where(x => x.IsActive == true && x.productFk == item.ProductFk & x.orderBy == "Admin").FirstOrDefault();
                      invt.availQntt = invt.availQntt - item.OrderQuantity;
                      db.SaveChanges();



                      var updProd = db.Tbl_Product.Where(x => x.IsActive == true && x.ProductPk == item.ProductFk).FirstOrDefault();
                      updProd.Quantity = updProd.Quantity - item.OrderQuantity;
                      db.SaveChanges();





                  }

                  string msg = "Order Completed From Inventory ...";
                  return Json(msg, JsonRequestBehavior.AllowGet);

              }
              else 
{
                  string msg = "Something Error !!!";
                  return Json(msg, JsonRequestBehavior.AllowGet);
                }
        }

       /// <summary>
       /// Takes a complaint's damaged quantity out of stock, then updates the order it came from;
       /// orderNo here is matched against the complaint key Complain_Pk.
       /// </summary>
       public JsonResult CompleteComplainFromInventory(int ?orderNo)
        {
            if (Session["UserName3"] == null)
            {
                return Json("Please Login First ...", JsonRequestBehavior.AllowGet);
            }

            string msg = "";
if (orderNo != null)
            {
                // Already-transferred complaints are skipped, and the else branch below returns
                // the same success text.
                var data = db.Tbl_Register_Complain_Master.Where(x => x.IsAsctive == true && x.Complain_Pk == orderNo && x.isTransferFromInventory != "Yes").FirstOrDefault();
                if (data != null)
                {
                    // Not saved separately; the SaveChanges below also writes this mark.
                    data.isTransferFromInventory = "Yes";


                    var invt = db.Tbl_AvailableProdQntt.Where(x => x.IsActive == true && x.productFk == data.prodfk & x.orderBy == "Admin").FirstOrDefault();
                    invt.availQntt = invt.availQntt - data.damageQntt;
                    db.SaveChanges();



                    var updProd = db.Tbl_Product.Where(x => x.IsActive == true && x.ProductPk == data.prodfk).FirstOrDefault(); 
                    updProd.Quantity = updProd.Quantity -data.damageQntt; 
                    db.SaveChanges();


            // Order numbers under 1000 are looked up as bulk orders for the complaining user, and
            // 1000 and above as retail orders; a null number fails both comparisons and takes
            // neither branch. Example: 42 goes to the bulk branch, 1005 to the retail one.
            if (data.ProOrderNO<1000 && data.ProOrderNO!=null)
	        {
		        var bulk= db.Tbl_BulkInvoiceMaster.Where(x=>x.IsActive==true && x.UserPk==data.userFk && x.OrderNo==data.ProOrderNO).FirstOrDefault();
                var upBulk = db.Tbl_BulkProductMaster.Where(x => x.isaCative == true && x.prodFk == data.prodfk && x.bulkFk==bulk.BulkPk && x.userFk == data.userFk).FirstOrDefault();
                // The bulk line's replacement quantity falls by the damaged amount, and remailQntt
                // is set to that new value: ReplaceQntt 5 with damage 2 gives 3 for both.
                upBulk.ReplaceQntt = upBulk.ReplaceQntt - data.damageQntt;
                upBulk.remailQntt = upBulk.ReplaceQntt;
                db.SaveChanges();
	        }
            
         
                    if (data.ProOrderNO>=1000 && data.ProOrderNO!=null)
			{
				      
                    // Marks the retail order row for this product and user; its stock was already
                    // reduced above by damageQntt, not by OrderQuantity.
                    var upOrder = db.Tbl_Order.Where(x => x.OrderNo == data.ProOrderNO && x.ProductFk==data.prodfk && x.UserFk==data.userFk).FirstOrDefault();
        upOrder.isTransferFromInventory = "Yes";
        db.SaveChanges();
			}
         
        msg = "Order Completed From Inventory ...";
        return Json(msg, JsonRequestBehavior.AllowGet);
    }
                else
                {
                    msg = "Order Completed From Inventory ...";
                    return Json(msg, JsonRequestBehavior.AllowGet);
                }

              }
              else {
                  msg = "Something Error !!!";
                  return Json(msg, JsonRequestBehavior.AllowGet);
              }


           
          

        }



        /// <summary>
        /// Renders its view with no model or ViewBag data.
        /// </summary>
        public ActionResult SendPDf(int ? emppk)
        {

          
            return View();

        }
        
    }
}
