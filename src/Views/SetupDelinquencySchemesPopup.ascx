<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencySchemesPopup" %>
<wx:SearchGridLayout id="sglSchemes">
  <wx:EditBox id="ebDelinquencySetup" DataField="DelinquencyMilestone.Scheme.Group.DelinquencySetup.DelinquencySetupName"/>
  <wx:EditBox id="ebDelinquencyGroup" DataField="DelinquencyMilestone.Scheme.Group.Code"/>
  <wx:EditBox id="ebDelinquencyScheme" DataField="DelinquencyMilestone.Scheme.Code"/>
</wx:SearchGridLayout>
<wx:Grid id="gdDelinquencySchemes" KeyColumn="gcDelinquencySchemeKey">
  <wx:GridColumn id="gcDelinquencySchemeKey" DataField="DelinquencyMilestone.Scheme.SchemeKey"/>
  <wx:GridColumn id="gcDelinquencySetup" DataField="DelinquencyMilestone.Scheme.Group.DelinquencySetup.DelinquencySetupName"/>
  <wx:GridColumn id="gcDelinquencyGroup" DataField="DelinquencyMilestone.Scheme.Group.Code"/>
  <wx:GridColumn id="gcDelinquencyScheme" DataField="DelinquencyMilestone.Scheme.Code"/>
</wx:Grid>
