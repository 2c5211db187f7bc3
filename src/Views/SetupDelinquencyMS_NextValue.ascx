<%@ Control Language="C#" %>
<wx:EditBox id="ebNextMilestone" Binding="DelinquencyMilestone.NextMilestone.Code" OnChange="OnValueModeTextChange" OnLookup="OnDecrementMilestonePopupClick"/>
