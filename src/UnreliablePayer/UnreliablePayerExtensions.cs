/*
 * Serialises one VAT payer record and its bank accounts as "key=value" lines, nesting the keys by
 * payer index and account index. The payer's header lines carry the counts of standard and
 * non-standard accounts, followed by each account's fields numbered from zero.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;

using WelreNex.Gov.UnreliablePayer;

namespace WelreNex.Government.Sender.UnreliablePayer
{
  public static class UnreliablePayerExtensions
  {
    public static void AppendVatPayerInfo(this StringBuilder content, VatPayerInfo vatPayerInfo, int index)
    {
      // StandardBankAccount
      List<StandardBankAccount> standardBankAccounts = new List<StandardBankAccount>(vatPayerInfo.StandardBankAccounts);
      // NonStandardBankAccount
      List<NonStandardBankAccount> nonStandardBankAccounts = new List<NonStandardBankAccount>(vatPayerInfo.NonStandardBankAccounts);

      // For index 0, keys look like "VatPayerInfo.0.VatNumber", and the second standard account's
      // number is "VatPayerInfo.0.StdBankAccount.1.Number". AppendFormat formats values in the
      // current culture.
      string itemName = "VatPayerInfo." + index;
      content.AppendFormat("{0}.VatNumber={1}", itemName, vatPayerInfo.VatNumber).AppendLine()
        .AppendFormat("{0}.DateOfPublic={1}", itemName, vatPayerInfo.DateOfPublic).AppendLine()
        .AppendFormat("{0}.IsDateOfPublicSpecified={1}", itemName, vatPayerInfo.IsDateOfPublicSpecified).AppendLine()
        .AppendFormat("{0}.UnreliablePayer={1}", itemName, vatPayerInfo.UnreliablePayer).AppendLine()
        .AppendFormat("{0}.StdBankAccountsCount={1}", itemName, standardBankAccounts.Count).AppendLine()
        .AppendFormat("{0}.NonStdBankAccountsCount={1}", itemName, nonStandardBankAccounts.Count).AppendLine()
        .AppendStandardsBankAccounts(standardBankAccounts, itemName)
        .AppendNonStandardsBankAccounts(nonStandardBankAccounts, itemName);
    }

    #region Private methods

    private static StringBuilder AppendStandardsBankAccounts(this StringBuilder content, List<StandardBankAccount> bankAccounts, string itemName)
    {
      // The counter starts at zero on each call, and the post-increment inside the delegate gives
      // the first account 0, the second 1, and so on.
      int index = 0;
      bankAccounts.ForEach(delegate (StandardBankAccount item)
      {
        string currentItem = itemName + ".StdBankAccount." + index++;

        content.AppendFormat("{0}.DateOfPublic={1}", currentItem, item.DateOfPublic).AppendLine()
         .AppendFormat("{0}.DateOfEnd={1}", currentItem, item.DateOfEnd).AppendLine()
         .AppendFormat("{0}.IsDateOfEndSpecified={1}", currentItem, item.IsDateOfEndSpecified).AppendLine()
         .AppendFormat("{0}.Prefix={1}", currentItem, item.Prefix).AppendLine()
         .AppendFormat("{0}.Number={1}", currentItem, item.Number).AppendLine()
         .AppendFormat("{0}.BankCode={1}", currentItem, item.BankCode).AppendLine();
      });

      return content;
    }

    private static StringBuilder AppendNonStandardsBankAccounts(this StringBuilder content, List<NonStandardBankAccount> bankAccounts, string itemName)
    {
      int index = 0;
      bankAccounts.ForEach(delegate (NonStandardBankAccount item)
      {
        string currentItem = itemName + ".NonStdBankAccount." + index++;

        // Non-standard accounts are written without Prefix and BankCode lines and carry a single
        // Number field.
        content.AppendFormat("{0}.DateOfPublic={1}", currentItem, item.DateOfPublic).AppendLine()
          .AppendFormat("{0}.DateOfEnd={1}", currentItem, item.DateOfEnd).AppendLine()
          .AppendFormat("{0}.IsDateOfEndSpecified={1}", currentItem, item.IsDateOfEndSpecified).AppendLine()
          .AppendFormat("{0}.Number={1}", currentItem, item.Number).AppendLine();
      });

      return content;
    }

    #endregion
  }
}
