<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquencyMS_AutoDecrementValue" %>
<wx:GroupArea id="graAutoDecrementValue"/>
<wx:EditBox id="ebAutoDecrementMilestone" Binding="DelinquencyMilestone.AutoDecrementMilestone.Code" OnChange="OnValueModeTextChange" OnLookup="OnDecrementMilestonePopupClick"/>
<wx:EditBox id="ebAutoDecrementBelowAmount" Binding="DelinquencyMilestone.AutoDecrementBelowAmount"/>
