<%@ Control Language="C#" %>
<wx:SearchGridLayout id="sglMilestones">
  <wx:EditBox id="ebCode" DataField="DelinquencyMilestone.Code"/>
</wx:SearchGridLayout>
<wx:Button id="btnSearch" OnClick="OnSearch"/>
<wx:Grid id="grdDecrementMilestone" KeyColumn="DelinquencyMilestone.MilestoneKey">
  <wx:GridColumn id="DelinquencyMilestone.MilestoneKey" DataField="DelinquencyMilestone.MilestoneKey"/>
  <wx:GridColumn id="DelinquencyMilestone.Code" DataField="DelinquencyMilestone.Code"/>
</wx:Grid>
