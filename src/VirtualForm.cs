/*
 * Renders a panel whose client-side behaviour comes from embedded JavaScript: at prerender it
 * includes one script resource and adds a startup script that builds a client `VirtualForm` object
 * from the panel's element and a chosen button. The button ID and debug flag live in ViewState, so
 * they survive postbacks. The debug flag picks which of two embedded files is included. The
 * startup script also hooks the ASP.NET AJAX end-request event, when `Sys` exists, so the object
 * is rebuilt after partial-page updates.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using System.Text;

[assembly: WebResource("IxtaLio.Net.Examples.VirtualForm_Debug.js", "text/javascript")]
[assembly: WebResource("IxtaLio.Net.Examples.VirtualForm_min.js", "text/javascript")]

namespace IxtaLio.Net.Examples {
    /// <summary>
    ///   Form using javascript, not ASP.NET Form element (yet). Built for
    ///   jQuery Validation Plugin which uses "form" objects to drive the error
    ///   messaging. and submission.
    ///
    ///   Usage:
    ///
    ///   <%@ Register Assembly="IxtaLio.Net.Examples" Namespace="IxtaLio.Net.Examples" TagPrefix="IxtaLio" %>
    ///   <IxtaLio:VirtualForm runat="server" SubmitButtonId="yourTheButtonIdToUse">
    ///       <div id="otherfieldsAndMiscControls" />
    ///       <asp:TextBox id="myFirstTextBox" />
    ///       <asp:LinkButton id="yourTheButtonIdToUse" >Click Me</asp:LinkButton>
    ///   </IxtaLio:VirtualForm>
    /// </summary>
    [ToolboxData("<{0}:VirtualForm runat=server></{0}:VirtualForm>")]
    public class VirtualForm : Panel {
        /// <summary>
        /// Server ID of the button that drives the client form; returns an empty string rather than
        /// null when never set.
        /// </summary>
        [
        Bindable(true),
        DefaultValue(""),
        ]
        public string SubmitButtonId {
            get
            {
                String submitId = (String)ViewState["SubmitButtonId"];
                if (submitId == null) {
                    return string.Empty;
                } else {
                    return submitId;
                }
            }

            set {
                ViewState["SubmitButtonId"] = value;
            }
        }

        /// <summary>
        /// Stored as a bool but read back through `Convert.ToString` and a lowercase compare, so a
        /// stored `true` gives "True", which matches; an unset value gives false.
        /// </summary>
        [
        DefaultValue(false)
        ]
        public bool UseDebug {
            get {
                String useDebugString = Convert.ToString(ViewState["UseDebug"]);
                if (String.IsNullOrEmpty(useDebugString)) {
                    return false;
                } else {
                    return useDebugString.ToLower() == "true";
                }
            }

            set
            {
                ViewState["UseDebug"] = value;
            }
        }

        public VirtualForm() {
        }

        protected override void OnPreRender(EventArgs e) {
            // With no button ID, nothing is registered and the control renders as a plain `Panel`.
            if (!String.IsNullOrEmpty(this.SubmitButtonId)) {
                // If SubmitButtonId not found in FindControl, no validation will occur
                Control foundButton = FindControl(this.SubmitButtonId);
                if (foundButton != null) {
                    string javascriptFileName = "";
                    if (UseDebug) {
                        javascriptFileName = "IxtaLio.Net.Examples.VirtualForm_Debug.js";
                    } else {
                        javascriptFileName = "IxtaLio.Net.Examples.VirtualForm_min.js";
                    }
                    ClientScriptManager cs = Page.ClientScript;
                    string scriptUrl = cs.GetWebResourceUrl(GetType(), javascriptFileName);
                    // The include key is fixed, so on a page with several of these controls only
                    // the first registers a file, and its debug choice applies to all.
                    if (!cs.IsClientScriptIncludeRegistered("VirtualFormScript")) {
                        cs.RegisterClientScriptInclude("VirtualFormScript", scriptUrl);
                    }
                    StringBuilder VirtualFormClickFunction = new StringBuilder(333);
                    VirtualFormClickFunction.AppendFormat("<script type=\"text/javascript\">{0}",Environment.NewLine);
                    VirtualFormClickFunction.AppendFormat("    // Ensure postback works after update panel returns{0}",Environment.NewLine);
                    VirtualFormClickFunction.AppendFormat("    function ResetEventsForMoreInfoForm() {{{0}",Environment.NewLine);

                    // For ClientID "ctl00_vf" and button "ctl00_btn", this emits `var vf_ctl00_vf
                    // = new
                    // IxtaLio.Net.Examples.VirtualForm(document.getElementById('ctl00_vf'),'ctl00_btn');`.
                    VirtualFormClickFunction.AppendFormat("        var vf_{0} = new IxtaLio.Net.Examples.VirtualForm(document.getElementById('{0}'),'{1}');{2}", this.ClientID, foundButton.ClientID,Environment.NewLine);

                    VirtualFormClickFunction.AppendFormat("    }}{0}",Environment.NewLine);
                    // The `typeof` guard keeps pages without ASP.NET AJAX from failing; there only
                    // the immediate construction below runs.
                    VirtualFormClickFunction.AppendFormat("    if (typeof(Sys) !== \"undefined\"){{{0}",Environment.NewLine);
                    VirtualFormClickFunction.AppendFormat("        Sys.WebForms.PageRequestManager.getInstance().add_endRequest(ResetEventsForMoreInfoForm);{0}",Environment.NewLine);
                    VirtualFormClickFunction.AppendFormat("    }}{0}",Environment.NewLine);
                    // Builds the object once on initial load; the function above covers later
                    // partial updates.
                    VirtualFormClickFunction.AppendFormat("    var vf_{0} = new IxtaLio.Net.Examples.VirtualForm(document.getElementById('{0}'),'{1}');{2}", this.ClientID, foundButton.ClientID,Environment.NewLine);

                    VirtualFormClickFunction.AppendFormat("</script>");
                    // The key includes ClientID, so each instance gets its own startup script.
                    String VirtualFormClickFunctionFuncKey = String.Format("initVirtualForm_" + ClientID);
                    if (!cs.IsStartupScriptRegistered(VirtualFormClickFunctionFuncKey)) {
                        // `addScriptTags` is false because the builder already wrote the script
                        // tags.
                        cs.RegisterStartupScript(GetType(), VirtualFormClickFunctionFuncKey, VirtualFormClickFunction.ToString(), false);
                    }
                }
            }
            base.OnPreRender(e);
        }
    }
}
