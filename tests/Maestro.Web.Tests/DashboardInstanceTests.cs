/*
 * Builds a WebDashboardInstance and asks it, as an IScriptControl, for its script descriptors. It
 * reads the descriptor's script text through the non-public GetScript method by reflection. It
 * checks the component name, dashboard id, print flag and widget id, and checks that no userId
 * appears when no user is set.
 */
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Maestro.Web.Components;
using Xunit;

public class DashboardInstanceTests
{
	private static string Script(ScriptDescriptor d)
	{
		// GetScript is not public, so it is found by its name with instance and non-public binding
		// flags.
		return (string)typeof(ScriptDescriptor).GetMethod("GetScript", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(d, null);
	}

	// Job: client-side component bridge (Components/WebDashboardInstance.cs).
	[Fact]
	public void DescriptorCarriesDashboardSettingsAndLeavesOutMissingUser()
	{
		var instance = new WebDashboardInstance { ComponentID = "c1", DashboardID = "d42", Title = "Sales", PrintMode = true };
		instance.WidgetIDS.Add("w1");
		// The instance must give exactly one descriptor; the script is read from that one.
		var descriptors = ((IScriptControl)instance).GetScriptDescriptors().ToList();
		Assert.Single(descriptors);
		string script = Script(descriptors[0]);
		Assert.Contains("MaestroClient.WebDashboardInstance", script);
		Assert.Contains("\"dashboardid\":\"d42\"", script);
		Assert.Contains("\"print\":true", script);
		Assert.Contains("w1", script);
		// No user is set on the instance, so the script must leave the userId key out.
		Assert.DoesNotContain("userId", script);
	}
}
