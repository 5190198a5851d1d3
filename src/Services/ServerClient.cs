/*
 * Wraps an HttpClient for two JSON calls to the testing server. The first is a POST that trades an
 * access code for a bearer token and student details. The second is a GET of the cabinet that
 * sends that token in the Authorization header, so sign-in has to come first. A non-success status
 * throws HttpRequestException from EnsureSuccessStatusCode, and AppViewModel sorts those into its
 * messages. The records below match the JSON bodies of both calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace EasyQuestion.Linux.Services;

/// <summary>
/// The testing server's calls: sign-in by access code, then the student's cabinet.
/// </summary>
public sealed class ServerClient
{
    private readonly HttpClient _http;

    /// <summary>
    /// With no HttpClient given, the address comes from EQ_SERVER_URL and falls back to localhost
    /// port 5080. Relative paths such as api/login resolve against it, so a base with a path needs
    /// a trailing slash to keep that path.
    /// </summary>
    public ServerClient()
        : this(new HttpClient
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("EQ_SERVER_URL") ?? "http://localhost:5080/"),
        })
    {
    }

    public ServerClient(HttpClient http)
    {
        _http = http;
    }

    public Uri BaseAddress => _http.BaseAddress!;

    public async Task<LoginResponse> LoginAsync(string accessCode)
    {
        using var response = await _http.PostAsJsonAsync("api/login", new LoginRequest(accessCode));
        response.EnsureSuccessStatusCode();
        // ReadFromJsonAsync with no options reads with web defaults, so the server's camelCase
        // fields bind to the PascalCase record parameters.
        return (await response.Content.ReadFromJsonAsync<LoginResponse>())!;
    }

    public async Task<CabinetResponse> GetCabinetAsync(string token)
    {
        using var request = new HttpRequestMessage(HttpMethod.Get, "api/cabinet");
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        using var response = await _http.SendAsync(request);
        response.EnsureSuccessStatusCode();
        return (await response.Content.ReadFromJsonAsync<CabinetResponse>())!;
    }
}

public record LoginRequest(string AccessCode);

public record LoginResponse(string Token, StudentInfo Student);

public record StudentInfo(string FullName, string Codename, string GroupName);

public record CabinetResponse(ExamInfo? Exam, IReadOnlyList<AttemptInfo> Attempts);

public record ExamInfo(
    int Id, string Title, string Subject, string TeacherName,
    int DurationMinutes, int QuestionCount, int MaxAttempts, bool IsOpen);

public record AttemptInfo(
    int ExamId, string TestTitle, DateTime CompletedAt,
    int Score, int MaxScore, int CheatScore, int Grade, bool Passed);
