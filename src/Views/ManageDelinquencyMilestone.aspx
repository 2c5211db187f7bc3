<%@ Page Language="C#" Inherits="Welririx.Billing.ManageDelinquencyMilestone" %>
<wx:GroupArea id="graMilestone"/>
<wx:GroupBox id="GroupBox1"/>
<wx:GroupBox id="GroupBox2"/>
<wx:GroupBox id="GroupBox3"/>
<wx:EditBox id="ebMilestoneCode" Binding="DelinquencyMilestone.Code"/>
<wx:EditBox id="ebLevel" Binding="DelinquencyMilestone.Level"/>
<wx:DropDownBox id="ddDurationSpecifier" Items="Value,Formula" Binding="DelinquencyMilestone.DurationSpecifier" OnSelect="OnSelectDuration"/>
<wx:UserControlContainer id="uccDuration"/>
<wx:DropDownBox id="ddCreditHistoryPoint" Items="Value,Formula" Binding="DelinquencyMilestone.CreditRatingPointsSpecifier" OnSelect="OnSelectCreditPoint"/>
<wx:UserControlContainer id="uccCreditPoint"/>
<wx:DropDownBox id="ddNextMileStone" Items="Value,Formula" Binding="DelinquencyMilestone.NextMilestoneSpecifier" OnSelect="OnSelectNextFormula"/>
<wx:UserControlContainer id="uccNextFormula"/>
<wx:DropDownBox id="ddDecrementMilestone" Items="Value,Formula" Binding="DelinquencyMilestone.DecrementMilestoneSpecifier" OnSelect="OnSelectDecrementFormula"/>
<wx:UserControlContainer id="uccDecrementFormula"/>
<wx:DropDownBox id="ddPaymentReversalMileStone" Items="Value,Formula" Binding="DelinquencyMilestone.ReversePayMilestoneSpecifier" OnSelect="OnSelectReversePaymentFormula"/>
<wx:UserControlContainer id="uccPaymentReversal"/>
<wx:DropDownBox id="ddAutoDecrementMilestone" Items="Value,Formula" Binding="DelinquencyMilestone.AutoDecrementMSSpecifier" OnSelect="OnSelectAutoDecrementFormula"/>
<wx:UserControlContainer id="uccAutoDecrementFormula"/>
<wx:DropDownBox id="ddResolve" Items="Value,Formula" Binding="DelinquencyMilestone.ResolveSpecifier" OnSelect="OnSelectResolveFormula"/>
<wx:UserControlContainer id="uccResolveFormula"/>
<wx:DropDownBox id="ddResolutionCode" Items="Value,Formula" Binding="DelinquencyMilestone.ResolutionCodeSpecifier" OnSelect="OnSelectResolutionCodeFormula"/>
<wx:UserControlContainer id="uccResolutionCode"/>
<wx:DropDownBox id="ddDurationDayType"/>
<wx:EditBox id="ebDueAfter"/>
<wx:DropDownBox id="ddDueAfterDateType"/>
<wx:DropDownBox id="ddEndOn"/>
<wx:DropDownBox id="ddbFindValidEndDate"/>
<wx:CheckBox id="chkDisconnectMilestone"/>
<wx:CheckBox id="chkEntry"/>
<wx:CheckBox id="chkIncrement"/>
<wx:CheckBox id="chkDecrement"/>
<wx:EditBox id="ebFullPayment"/>
<wx:EditBox id="ebDisplayOrder"/>
<wx:DropDownBox id="ddCreditRatingApplyto"/>
<wx:EditBox id="ebAutoDecrementFormula"/>
<wx:EditBox id="ebDecrementMilestoneValue"/>
<wx:EditBox id="ebNextMilestoneValue"/>
<wx:NavigationBar id="nbDelinquencyMilestone">
  <wx:Button id="btnDelinquencyMilestoneSave" Text="Save" OnClick="OnSaveRecord"/>
</wx:NavigationBar>
