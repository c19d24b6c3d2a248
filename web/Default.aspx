<%@ Page Language="C#" %>
<%-- The host's start page (a stand-in): the Use module's top-level jobs, started through Start.axd. --%>
<!DOCTYPE html>
<html>
<head><title>Welririx CDR - Use applications</title></head>
<body>
  <h1>Use applications</h1>
  <ul>
    <li><a href="Start.axd?applet=Welririx.CDR.Use.UseApplet">New Use application</a></li>
    <li><a href="Start.axd?applet=Welririx.CDR.Use.SearchUseApplicationsApplet">Search Use applications</a></li>
    <li><a href="Start.axd?applet=Welririx.CDR.Use.UseApplicationViewerApplet">Information viewer</a></li>
  </ul>
  <h2>Panels of other screens</h2>
  <ul>
    <li><a href="Start.axd?applet=Welririx.CDR.Applet.MapBrowserApplet&amp;arg=Welririx.CDR.Use.UsePermitBrowserInfoApplet">Map browser: permit panel</a></li>
    <li><a href="Start.axd?applet=Welririx.Property.AddressInfoApplet&amp;arg=Welririx.CDR.Use.UseAPInfoExternalApplet">Address information: Use applications panel</a></li>
  </ul>
  <h2>Batch task settings</h2>
  <ul>
    <li><a href="Start.axd?applet=Welririx.Core.BatchProcessing.TaskDefinitionApplet&amp;arg=Welririx.CDR.Use.ProcessNextStateControlApplet">Process next state</a></li>
    <li><a href="Start.axd?applet=Welririx.Core.BatchProcessing.TaskDefinitionApplet&amp;arg=Welririx.CDR.Use.PeriodicInspControlApplet">Periodic inspections</a></li>
    <li><a href="Start.axd?applet=Welririx.Core.BatchProcessing.TaskDefinitionApplet&amp;arg=Welririx.CDR.Use.UsePreparePeriodicInspControlApplet">Prepare periodic inspections</a></li>
  </ul>
</body>
</html>
