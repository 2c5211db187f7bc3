<%@ Control Language="C#" %>
<wx:Grid id="grdMSLogs" DataSource="DelinquencyMSLogCollection" KeyColumn="gdkey" OnCreate="OnCreateDelinquencyMsLog" OnEdit="OnEditDelinquencyMsLog" OnDelete="OnDeleteDelinquencyMSLog">
  <wx:GridColumn id="gdkey" DataField="MilestoneLogKey"/>
  <wx:GridColumn id="gcMilestone" DataField="Milestone.Code"/>
  <wx:GridColumn id="dgLog" DataField="LogType.Code"/>
  <wx:GridColumn id="gdPerformOn" DataField="PerformOn"/>
  <wx:GridColumn id="gdDisplayOrder" DataField="DisplayOrder"/>
</wx:Grid>
