<%@ Control Language="C#" Inherits="Welririx.Billing.SetupDelinquency_BillTypes" %>
<wx:Grid id="gdBillType" KeyColumn="gcDelinquencySetupBillTypeID" OnAdd="OnClickAssociateBillType" OnDelete="OnRemoveAssociatedBillType">
  <wx:GridColumn id="gcBillTypeKey"/>
  <wx:GridColumn id="gcBillType"/>
  <wx:GridColumn id="gcDescription"/>
  <wx:GridColumn id="gcBillingFamily"/>
  <wx:GridColumn id="gcStatus"/>
  <wx:GridColumn id="gcDelinquencySetupBillTypeID"/>
</wx:Grid>
