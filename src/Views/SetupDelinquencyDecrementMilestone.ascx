<%@ Control Language="C#" %>
<wx:Grid id="grdDecrementMilestone" KeyColumn="DelinquencyMilestone.MilestoneKey">
  <wx:GridColumn id="DelinquencyMilestone.MilestoneKey" DataField="DelinquencyMilestone.MilestoneKey"/>
  <wx:GridColumn id="DelinquencyMilestone.Code" DataField="DelinquencyMilestone.Code"/>
</wx:Grid>
