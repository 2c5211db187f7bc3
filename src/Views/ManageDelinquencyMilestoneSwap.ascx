<%@ Control Language="C#" %>
<wx:EditBox id="ebMilestoneCode" Binding="DelinquencyMilestone.Code"/>
<wx:EditBox id="ebLevel" Binding="DelinquencyMilestone.Level"/>
<wx:DropDownBox id="ddDurationSpecifier" Items="Value,Formula" Binding="DelinquencyMilestone.DurationSpecifier"/>
<wx:UserControlContainer id="uccDuration"/>
<wx:DropDownBox id="ddCreditHistoryPoint" Items="Value,Formula" Binding="DelinquencyMilestone.CreditRatingPointsSpecifier"/>
<wx:UserControlContainer id="uccCreditPoint"/>
<wx:DropDownBox id="ddNextMileStone" Items="Value,Formula" Binding="DelinquencyMilestone.NextMilestoneSpecifier"/>
<wx:UserControlContainer id="uccNextFormula"/>
<wx:DropDownBox id="ddDecrementMilestone" Items="Value,Formula" Binding="DelinquencyMilestone.DecrementMilestoneSpecifier"/>
<wx:UserControlContainer id="uccDecrementFormula"/>
<wx:DropDownBox id="ddPaymentReversalMileStone" Items="Value,Formula" Binding="DelinquencyMilestone.ReversePayMilestoneSpecifier"/>
<wx:UserControlContainer id="uccPaymentReversal"/>
<wx:DropDownBox id="ddAutoDecrementMilestone" Items="Value,Formula" Binding="DelinquencyMilestone.AutoDecrementMSSpecifier"/>
<wx:UserControlContainer id="uccAutoDecrementFormula"/>
<wx:DropDownBox id="ddResolve" Items="Value,Formula" Binding="DelinquencyMilestone.ResolveSpecifier"/>
<wx:UserControlContainer id="uccResolveFormula"/>
<wx:DropDownBox id="ddResolutionCode" Items="Value,Formula" Binding="DelinquencyMilestone.ResolutionCodeSpecifier"/>
<wx:UserControlContainer id="uccResolutionCode"/>
