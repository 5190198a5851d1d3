// Stands in for the testing server, which can't be had here. It serves the calls that the client
// makes (DESIGN.md, "Server API") from data.json, and keeps the tokens it issues in memory.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var data = JsonSerializer.Deserialize<Data>(
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), JsonSerializerOptions.Web)!;
var sessions = new ConcurrentDictionary<string, Student>();

app.MapPost("/api/login", (LoginRequest request) =>
{
    var student = data.Students.FirstOrDefault(s =>
        string.Equals(s.AccessCode, request.AccessCode, StringComparison.OrdinalIgnoreCase));
    if (student is null)
    {
        return Results.Unauthorized();
    }

    var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
    sessions[token] = student;
    return Results.Ok(new
    {
        token,
        student = new { student.FullName, student.Codename, student.GroupName },
    });
});

app.MapGet("/api/cabinet", (HttpRequest request) =>
{
    var header = request.Headers.Authorization.ToString();
    if (!header.StartsWith("Bearer ", StringComparison.Ordinal)
        || !sessions.TryGetValue(header["Bearer ".Length..], out var student))
    {
        return Results.Unauthorized();
    }

    var attempts = student.Attempts.Select(a => new
    {
        a.ExamId,
        testTitle = data.Exams.First(e => e.Id == a.ExamId).Title,
        a.CompletedAt,
        a.Score,
        a.MaxScore,
        a.CheatScore,
        a.Grade,
        a.Passed,
    });
    return Results.Ok(new { exam = data.Exams.FirstOrDefault(e => e.Id == student.ExamId), attempts });
});

app.MapGet("/legal/{document}", (string document) =>
    data.Legal.TryGetValue(document, out var page)
        ? Results.Content(
            $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(page.Title)}</title></head>"
            + $"<body><h1>{WebUtility.HtmlEncode(page.Title)}</h1><p>{WebUtility.HtmlEncode(page.Text)}</p></body></html>",
            "text/html; charset=utf-8")
        : Results.NotFound());

app.Run();

record LoginRequest(string AccessCode);

record Exam(
    int Id, string Title, string Subject, string TeacherName,
    int DurationMinutes, int QuestionCount, int MaxAttempts, bool IsOpen);

record Attempt(
    int ExamId, DateTime CompletedAt, int Score, int MaxScore, int CheatScore, int Grade, bool Passed);

record Student(
    string AccessCode, string FullName, string Codename, string GroupName, int? ExamId, Attempt[] Attempts);

record LegalPage(string Title, string Text);

record Data(Exam[] Exams, Student[] Students, Dictionary<string, LegalPage> Legal);

public partial class Program;
