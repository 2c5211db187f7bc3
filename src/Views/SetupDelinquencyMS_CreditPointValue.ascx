<%@ Control Language="C#" %>
<wx:EditBox id="ebCreditRatingPoints" Binding="DelinquencyMilestone.CreditRatingPoints"/>
