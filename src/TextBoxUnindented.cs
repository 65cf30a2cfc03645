using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Every asp:TextBox of the site (web.config's tagMapping). Mono writes the line break after
/// &lt;textarea&gt; with the writer's indent, so inside a Panel the text gains a tab at each save:
/// a multi-line box is written without indent.
/// </summary>
public class TextBoxUnindented : TextBox
{
    protected override void Render(HtmlTextWriter writer)
    {
        int indent = writer.Indent;
        if (TextMode == TextBoxMode.MultiLine) writer.Indent = 0;
        base.Render(writer);
        writer.Indent = indent;
    }
}
