/*
 * Writes customer application rows and lists a staff member's undeleted applications newest first,
 * while the generic find, update and delete operations throw NotSupportedException. Task numbers
 * come from a stored procedure through an output parameter that is read back after the call on the
 * same connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Dapper;
using DormeVex.Entity;

namespace DormeVex.DBProvider.SQLServer
{
    public class CustomApplyProvider : SQLServerProvider, ICustomApplyProvider
    {
        public void Insert(CustomApplyEntity entity)
        {
         string   strSql = @"INSERT INTO OC_CUSTOM_APPLY(TASK_ID,CATEGORY_ID,PROJECT_NAME,CLIENT_NO,CLIENT_NAME,ADDRESS,LADDER_NUM,RELATION,TEL,MOBILE,ID_CARD,NEW_ADDRESS,TAX_NO,REPAIR_TYPE,
                                                            NEW_CLIENT_NAME,NEW_RELATION,NEW_MOBILE,NEW_ID_CARD,NEW_TEL,NEW_TAX_NO,NEW_LADDER_NUM,REPAIR_REASON,REPORT_TYPE,REMARK,Suggestion,DATA_SOURCE,TASK_NO,STAFF_ID,STATUS_DATE,APPLY_DATE)
                 VALUES(@taskId,@categoryId,@projectName,@clientNo,@clientName,@address,@ladderNum,@relation,@tel,@mobile,@idCard,@newAddress,@taxNo,@repairType,@newClientName,@newRelation,@newMobile,@newIdCard,
                            @newTel,@newTaxNo,@newLadderNum,@repairReason,@reportType,@remark,@suggestion,@dataSource,@taskNo,@staffId,getdate(),getdate())";
            // Parameter values come from the entity's properties, matched by name; STATUS_DATE and
            // APPLY_DATE take the server's current time rather than values from the entity.
            ExecuteBySql(strSql, entity);
        }

        public void Update(CustomApplyEntity entity)
        {
            throw new NotSupportedException();
        }

        public CustomApplyEntity FindEntity(object keyValue)
        {
            throw new NotSupportedException();
        }
        public void Delete(object keyValue)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<CustomApplyEntity> findList(int staffId)
        {
            // IS_DEL=0 leaves out applications flagged as deleted.
            string condsSql = string.Format(" AND STAFF_ID = {0} AND IS_DEL=0", staffId);

            return GetList<CustomApplyEntity>(condsSql, "APPLY_DATE DESC");
        }
        public string GetTaskNo()
        {
            using (IDbConnection connection = Connection)
            {
                DynamicParameters p = new DynamicParameters();
                p.Add("@CodeId", 1);
                p.Add("@OrganId", 1);
                // Declared as an output string; its initial empty value is replaced by whatever
                // the procedure assigns.
                p.Add("@NewCode", "", dbType: DbType.String, direction: ParameterDirection.Output);
                connection.Execute("P_GetNewTaskNo", p, null, null, CommandType.StoredProcedure);

                // The output value is available only after Execute has run the procedure, so it is
                // read here before the connection is disposed.
                return p.Get<string>("@NewCode");
            }
        }
    }
}
