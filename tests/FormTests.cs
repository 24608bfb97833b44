/*
 * Drives the form in-process by clicking its buttons and checks what the list box, the buttons and
 * Module1's shared static state show afterwards. GetReadings clicks Get Readings while a Forms
 * timer watches for an "I/O Error" window, reads its text through a non-public field and closes
 * it, so a modal box cannot stall a test. Simulated channel inputs come from an environment
 * variable set before the form is built. Tests run one at a time because they share Module1's
 * static fields.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using IVIExample;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FormTests
{
	static T Find<T>(Form form, string name) where T : Control
	{
		// Searches nested controls too and takes the first match; indexing an empty result throws
		// if no control has that name.
		return (T)form.Controls.Find(name, true)[0];
	}

	static string[] Items(Form form)
	{
		return Find<ListBox>(form, "listBox1").Items.Cast<string>().ToArray();
	}

	// Clicks Get Readings; returns the text of the message box it showed, closed here, or null.
	static string GetReadings(Form form)
	{
		string message = null;
		// A Forms timer ticks on the UI thread, so it still fires inside the modal loop of a
		// message box opened during the click.
		Timer timer = new Timer { Interval = 100 };
		timer.Tick += (s, e) =>
		{
			foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Text == "I/O Error").ToList())
			{
				message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
				box.Close();
			}
		};
		timer.Start();
		Find<Button>(form, "GetReadings").PerformClick();
		// Runs only after the click returns, so no later box is closed by this timer.
		timer.Dispose();
		return message;
	}

	[Fact]
	public void GetReadingsListsEachChannelsInputInBothSweeps()
	{
		Environment.SetEnvironmentVariable("IVI_SIM_INPUTS", "1001=1.5;1002=-0.25");
		using (IVIExampleForm form = new IVIExampleForm())
		{
			form.Show();
			// Null means no error box appeared.
			Assert.Null(GetReadings(form));
			Assert.Equal(new[] {
				"Scanning and making measurements; please wait.",
				"The instrument will scan through the channels once,",
				"then wait a pre-determined time, and scan again.",
				"Measurement time is about: 10 seconds.",
				"Sweep 1, channel 1001: 1.5", "Sweep 1, channel 1002: -0.25", "Sweep 1, channel 1003: 0",
				"Sweep 1, channel 1004: 0", "Sweep 1, channel 1005: 0",
				"Sweep 2, channel 1001: 1.5", "Sweep 2, channel 1002: -0.25", "Sweep 2, channel 1003: 0",
				"Sweep 2, channel 1004: 0", "Sweep 2, channel 1005: 0" }, Items(form));
			Assert.True(Find<Button>(form, "GetReadings").Enabled && Find<Button>(form, "ExitProg").Enabled);
		}
	}

	[Fact]
	public void ExitClosesTheSessionAndTheWindow()
	{
		IVIExampleForm form = new IVIExampleForm();
		form.Show();
		GetReadings(form);
		Assert.True(Module1.connected);
		Find<Button>(form, "ExitProg").PerformClick();
		Assert.False(Module1.connected);
		Assert.True(form.IsDisposed);
	}

	[Fact]
	public void ChangingTheIOTypeOrAddressOpensTheOneNowChosen()
	{
		using (IVIExampleForm form = new IVIExampleForm())
		{
			form.Show();
			Assert.Null(GetReadings(form));
			Find<RadioButton>(form, "USBType").Checked = true;
			// The default USB address ends in "<sn>", whose angle brackets the resource pattern
			// rejects, so an error box names it.
			Assert.Contains("USB0::2391::1287::<sn>", GetReadings(form));
			Assert.Empty(Items(form));
			Assert.False(Module1.connected);

			Find<TextBox>(form, "usbaddr").Text = "USB0::2391::1287::MY1234";
			Assert.Null(GetReadings(form));
			// 14 = four header lines plus 2 sweeps × 5 channels.
			Assert.Equal(14, Items(form).Length);

			Find<TextBox>(form, "usbaddr").Text = "USB0::2391::1287::<sn>";
			Assert.NotNull(GetReadings(form));
			Assert.False(Module1.connected);
		}
	}
}
